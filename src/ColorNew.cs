/// <summary>
/// Holds six float channels, r, g, b, a, a2 and a3, which the constructor sets together and Print
/// formats in that same order.
/// </summary>
[System.Serializable]
public class ColorNew
{
	public float r;
	
	public float g;
	
	public float b;
	
	public float a;
	
	public float a2;
	
	public float a3;
	
	public ColorNew (float r, float g, float b, float a, float a2, float a3)
	{
		this.r = r;
		this.g = g;
		this.b = b;
		this.a = a;
		this.a2 = a2;
		this.a3 = a3;
	}
	
	/// <summary>
	/// Each value gets three decimals, so (1, 0.5, 0, 1, 0, 0) prints as "(1.000, 0.500, 0.000,
	/// 1.000, 0.000, 0.000)". ToString uses the current culture, so the decimal separator can
	/// differ.
	/// </summary>
	public virtual string Print ()
	{
		return ((((((((((("(" + r.ToString ("F3")) + ", ") + g.ToString ("F3")) + ", ") + b.ToString ("F3")) + ", ") + a.ToString ("F3")) + ", ") + a2.ToString ("F3")) + ", ") + a3.ToString ("F3")) + ")";
	}
}
