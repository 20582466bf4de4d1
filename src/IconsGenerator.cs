/*
 * Drives a keyboard-controlled tool that renders shop item previews full-screen for icon capture.
 * Update reads keys to change time scale, step the item index and toggle two camera aims, and
 * saves a screenshot on Return; OnGUI then forces the shop into its icon-generator state, previews
 * the current item, aims the camera and renders it.
 */
using UnityEngine;

public class IconsGenerator : MonoBehaviour {
	private float timer = 0;
	private int currentItem = 0;
	private bool lookAt = false;
	private bool positionCorrection = false;

	void Update () {
		StaticVariables.delta = Time.deltaTime;
		timer += Time.deltaTime;

		// Holding Down slows time to 0.02; releasing it pauses completely.
		if (Input.GetKeyUp(KeyCode.DownArrow)) Time.timeScale = 0; else if (Input.GetKey(KeyCode.DownArrow)) Time.timeScale = 0.02f;
		if (Input.GetKeyUp(KeyCode.UpArrow)) Time.timeScale = 0.2f;
		if (Input.GetKeyUp(KeyCode.M)) Time.timeScale = 1.0f;
		if (Input.GetKeyUp(KeyCode.LeftArrow)) { Time.timeScale = 0.2f; timer = 0; currentItem--; }
		// Stepping items also sets time scale to 0.2 and restarts the timer.
		if (Input.GetKeyUp(KeyCode.RightArrow)) { Time.timeScale = 0.2f; timer = 0;  currentItem++; }
		if (Input.GetKeyUp(KeyCode.Z)) { Time.timeScale = 0.2f; timer = 0;  currentItem = 66; }


		if (Input.GetKeyUp(KeyCode.L)) lookAt = !lookAt;
		if (Input.GetKeyUp(KeyCode.C)) positionCorrection = !positionCorrection;
		// File name carries the item index, e.g. item 5 saves ItemIcon5.png.
		if (Input.GetKeyUp(KeyCode.Return)) Application.CaptureScreenshot("/ItemIcon" + currentItem + ".png");
	}

	public virtual void OnGUI () {
		ShopManager.instance.menuState = ShopMenuState.IconGenerator;
		ShopManager.instance.previewCamera.rect = new Rect(0, 0, 1, 1);
		ShopManager.instance.ChangeItemPreview(currentItem);

		if (lookAt) ShopManager.instance.previewCamera.gameObject.transform.LookAt(ShopManager.instance.previewBallObject.transform);
		// Runs after the optional ball aim, so for Visual and Celebration items it overrides it;
		// positionCorrection aims slightly lower.
		if (ShopManager.instance.items[currentItem].type == ItemType.Visual) { if (positionCorrection) ShopManager.instance.previewCamera.transform.LookAt(new Vector3(0, -9999.9f, 12)); else ShopManager.instance.previewCamera.transform.LookAt(new Vector3(0, -9999.5f, 12)); } else if (ShopManager.instance.items[currentItem].type == ItemType.Celebration) { if (positionCorrection) ShopManager.instance.previewCamera.transform.LookAt(new Vector3(0, -9999.9f, 12)); else ShopManager.instance.previewCamera.transform.LookAt(new Vector3(0, -9999.0f, 12)); }
		ShopManager.instance.previewHeroObject.transform.eulerAngles = new Vector3(ShopManager.instance.previewHeroObject.transform.eulerAngles.x, 180, ShopManager.instance.previewHeroObject.transform.eulerAngles.z);

		ShopManager.instance.previewCamera.Render();
	}
}
