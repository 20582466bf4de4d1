// The scene "GamePlay": the match (GameManager with MenuGame on its menu object, the network, prediction,
// replay, stats and cosmetic managers) and its prefabs: heroes, balls and one placeholder stadium
// that serves every stadium index (the game's own code picks the mode from the stadium's name).
using UnityEngine;

namespace GameHost
{
	static partial class Program
	{
		// The placeholder field: goals at z = +-goalZ, walls at x = +-wallX.
		const float goalZ = 15f, wallX = 12f;

		// Prefabs are assets: made once and kept across scene loads.
		static GameObject stadiumPrefab, ballPrefab, heroServerPrefab, heroClientPrefab, heroModelServerPrefab, heroModelClientPrefab, heroSpecPrefab, effectPrefab, puckPrefab, cameraPrefab;

		static void GamePlayScene()
		{
			MakeGamePlayPrefabs();
			GameObject menu = Make("MenuGame", typeof(MenuGame));
			EmptyArrays(menu.GetComponent<MenuGame>());

			GameObject go = Make("GameManager");
			GameManager gm = go.AddComponent<GameManager>();
			gm.menuObject = menu;
			gm.stadiumPrefabs = new GameObject[StaticVariables.stadiums.Length];
			for (int i = 0; i < gm.stadiumPrefabs.Length; i++)
				gm.stadiumPrefabs[i] = stadiumPrefab;
			ModeStadiums(gm.stadiumPrefabs);
			gm.ballPrefabs = new GameObject[StaticVariables.balls.Length];
			for (int i = 0; i < gm.ballPrefabs.Length; i++)
				gm.ballPrefabs[i] = ballPrefab;
			gm.heroInputServerPrefab = heroServerPrefab;
			gm.heroInputClientPrefab = heroClientPrefab;
			gm.heroModelServerPrefab = heroModelServerPrefab;
			gm.heroModelClientPrefab = heroModelClientPrefab;
			gm.heroSpecPrefab = heroSpecPrefab;
			gm.hockeyPuckPrefab = puckPrefab;
			gm.ballEditorCameraPrefab = cameraPrefab;
			gm.ballEditorPreviewFolder = Child(go, "BallEditorPreview");
			gm.groundMarkPrefab = effectPrefab;
			gm.zoneCircleRedPrefab = effectPrefab;
			gm.zoneCircleBluePrefab = effectPrefab;
			gm.zoneCirclesFolder = Child(go, "ZoneCircles");
			gm.christmasFolder = Child(go, "Christmas");
			gm.hudScoreTextures = new Texture[] { new Texture2D(1, 1), new Texture2D(1, 1), new Texture2D(1, 1) };
			// the art the code reads at fixed indexes (placeholders by FillArt): the tutorial's end
			// picture (5), the 3D grass of ground types 0, 6 and 7, the ball editor's four types and
			// its textures
			gm.tutorialTextures = new Texture[6];
			gm.grass3DTextures = new Texture[3];
			gm.ballEditorMeshes = new Mesh[4];
			gm.ballEditorTextures = new Texture[5];
			// the ball editor's preview: a ball showing the editor's string
			GameObject preview = Child(gm.ballEditorPreviewFolder, "PreviewBall");
			preview.AddComponent<MeshFilter>();
			preview.AddComponent<MeshRenderer>().sharedMaterials = new Material[] { new Material(Shader.Find("Diffuse")), new Material(Shader.Find("Diffuse")) };
			preview.AddComponent<Rigidbody>().useGravity = false;
			gm.ballEditorBallComponent = preview.AddComponent<Ball>();
			gm.ballEditorBallComponent.editBallPreview = true;
			// the pickers' screenshots: one a stadium, one a ball
			gm.stadiumScreens = new Texture[StaticVariables.stadiumScreens.Length];
			gm.ballScreens = new Texture[StaticVariables.ballScreens.Length];
			for (int i = 0; i < gm.stadiumScreens.Length || i < gm.ballScreens.Length; i++) {
				if (i < gm.stadiumScreens.Length)
					gm.stadiumScreens[i] = new Texture2D(1, 1);
				if (i < gm.ballScreens.Length)
					gm.ballScreens[i] = new Texture2D(1, 1);
			}
			gm.teamRankingParams = new TeamRankingParams[0];
			FillArt(gm);
			EmptyArrays(gm);

			GameObject net = Make("NetworkManager", typeof(NetworkManager));
			NetworkManager nm = net.GetComponent<NetworkManager>();
			nm.networkView1 = net.AddComponent<NetworkView>();
			nm.networkView2 = net.AddComponent<NetworkView>();
			nm.networkView2.group = 1;
			nm.networkView1.observed = nm;
			nm.networkView2.observed = nm;

			Make("PredictionManager", typeof(PredictionManager));
			Make("ReplayAGManager", typeof(ReplayAGManager));
			Make("StatsManager", typeof(StatsManager));
			GameObject grass = Make("GrassManager", typeof(GrassManager));
			GrassManager gr = grass.GetComponent<GrassManager>();
			gr.quadPrefab = effectPrefab;
			gr.grassCombinedPrefab = effectPrefab;
			gr.grassParents = new GameObject[4];
			for (int i = 0; i < gr.grassParents.Length; i++)
				gr.grassParents[i] = Rendered(grass, "GrassParent" + i);
			gr.firstRenderer = gr.grassParents[0].GetComponent<Renderer>();
			EmptyArrays(gr);
			GameObject audience = Make("AudienceManager", typeof(AudienceManager));
			AudienceManager am = audience.GetComponent<AudienceManager>();
			am.audiencePersonPrefab = effectPrefab;
			am.audiencePersonStaticPrefab = effectPrefab;
			am.audienceCombinedPrefab = effectPrefab;
			am.audienceCameraPrefab = cameraPrefab.GetComponent<Camera>();
			am.audienceParent = Child(audience, "Audience");
			EmptyArrays(am);
			Make("LastScript", typeof(LastScript));
		}

		static void MakeGamePlayPrefabs()
		{
			if (stadiumPrefab)
				return;
			// The small objects (ground marks, zone circles, grass and audience parts): a mesh with its material.
			effectPrefab = new GameObject("Effect");
			effectPrefab.SetActive(false);
			effectPrefab.AddComponent<MeshFilter>();
			effectPrefab.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Diffuse"));
			EngineLoop.MakePrefab(effectPrefab);
			cameraPrefab = new GameObject("Camera");
			cameraPrefab.SetActive(false);
			cameraPrefab.AddComponent<Camera>();
			EngineLoop.MakePrefab(cameraPrefab);

			// The ball: a sphere with a rigidbody and its kick trigger.
			ballPrefab = new GameObject("Ball");
			ballPrefab.SetActive(false);
			ballPrefab.layer = 8;	// the balls' layer (the cannon's and the penalties' portals take it)
			ballPrefab.AddComponent<MeshRenderer>();
			ballPrefab.AddComponent<MeshFilter>();
			ballPrefab.AddComponent<SphereCollider>().radius = 0.3f;
			Rigidbody body = ballPrefab.AddComponent<Rigidbody>();
			body.mass = 1f;
			body.drag = 0.05f;
			body.angularDrag = 0.05f;
			Ball ball = ballPrefab.AddComponent<Ball>();
			ball.ballTrigger = Child(ballPrefab, "BallTrigger");
			SphereCollider trigger = ball.ballTrigger.AddComponent<SphereCollider>();
			trigger.isTrigger = true;
			trigger.radius = 0.35f;
			// its shadow, detached from the ball at the start
			ball.detachShadow = Rendered(ballPrefab, "Shadow");
			ball.detachShadow.AddComponent<Shadow>().targetObject = ballPrefab;
			FillArt(ball);
			EngineLoop.MakePrefab(ballPrefab);

			puckPrefab = new GameObject("HockeyPuck");
			puckPrefab.SetActive(false);
			// a ball too; the copy on its holder's stick (Hero, layer 24) does not meet it
			puckPrefab.layer = 8;
			Physics.IgnoreLayerCollision(8, 24);
			puckPrefab.AddComponent<MeshRenderer>();
			puckPrefab.AddComponent<BoxCollider>();
			puckPrefab.AddComponent<Rigidbody>();
			FillArt(puckPrefab.AddComponent<Ball>());
			EngineLoop.MakePrefab(puckPrefab);

			heroServerPrefab = MakeHero("HeroInputServer", true, true);
			heroClientPrefab = MakeHero("HeroInputClient", true, true);
			heroModelServerPrefab = MakeHero("HeroModelServer", false, true);
			heroModelClientPrefab = MakeHero("HeroModelClient", false, false);

			heroSpecPrefab = new GameObject("HeroSpec");
			heroSpecPrefab.SetActive(false);
			heroSpecPrefab.AddComponent<Rigidbody>().useGravity = false;
			heroSpecPrefab.AddComponent<SphereCollider>().radius = 0.5f;
			HeroSpecController spec = heroSpecPrefab.AddComponent<HeroSpecController>();
			spec.cameraObject = Child(heroSpecPrefab, "Camera");
			spec.cameraObject.AddComponent<Camera>();
			FillArt(spec);
			EmptyArrays(spec);
			EngineLoop.MakePrefab(heroSpecPrefab);

			stadiumPrefab = MakeStadium();
			// the plain field ends at the goal lines, beside the goals (the mode variants keep their own ends)
			foreach (float z in new[] { -goalZ - 0.5f, goalZ + 0.5f })
				foreach (float x in new[] { -1f, 1f })
					Box(stadiumPrefab.GetComponent<Stadium>().stadiumContainer, "GoalLine", new Vector3(x * (wallX + 3f) * 0.5f, 2f, z), new Vector3(wallX - 3f, 4f, 1f));
		}

		// A hero: a rigidbody with a box, its model (two materials: side and top) and its camera
		// when it is the local player's; the models of the others carry the bot and the input exchange.
		static GameObject MakeHero(string name, bool input, bool server)
		{
			GameObject hero = new GameObject(name);
			hero.SetActive(false);
			Rigidbody body = hero.AddComponent<Rigidbody>();
			body.mass = 1f;
			body.constraints = RigidbodyConstraints.FreezeRotation;
			// the model's height around GameManager.playerBoundsCenter, the origin under it; a little
			// inside GameManager.playerRadius (0.5), so that a hero the ball rests against counts as touching it
			BoxCollider box = hero.AddComponent<BoxCollider>();
			box.center = new Vector3(0f, StaticVariables.heroModelY + 0.115f, 0f);
			box.size = new Vector3(0.9f, 0.23838f, 0.9f);
			hero.AddComponent<HeroSimpleCollider>().heroObject = hero;
			NetworkView view = hero.AddComponent<NetworkView>();
			GameObject model = Child(hero, "HeroModel");
			model.transform.localPosition = new Vector3(0f, StaticVariables.heroModelY, 0f);
			MeshRenderer renderer = model.AddComponent<MeshRenderer>();
			renderer.sharedMaterials = new Material[] { new Material(Shader.Find("Diffuse")), new Material(Shader.Find("Diffuse")) };
			Hero h = hero.AddComponent<Hero>();
			h.heroModelObject = model;
			h.audioSource = hero.AddComponent<AudioSource>();
			HeroController controller = hero.AddComponent<HeroController>();
			controller.heroModelObject = model;
			// the model's trigger tells the controller which balls are in reach (the bots' kicks, a held kick)
			HeroModelTrigger reach = model.AddComponent<HeroModelTrigger>();
			reach.heroObject = hero;
			reach.heroModelObject = model;
			reach.heroControllerScript = controller;
			if (input) {
				controller.cameraObject = Child(hero, "Camera");
				controller.cameraObject.transform.localPosition = new Vector3(0f, 2.7f, -4f);
				controller.cameraObject.AddComponent<Camera>();
			}
			NetworkInputExchange exchange = hero.AddComponent<NetworkInputExchange>();
			exchange.heroControllerScript = controller;
			view.observed = exchange;
			if (!input && server)
				hero.AddComponent<HeroBot>().heroControllerScript = controller;
			foreach (MonoBehaviour b in hero.GetComponents<MonoBehaviour>())
				FillArt(b);
			return EngineLoop.MakePrefab(hero);
		}

		// The one stadium: a floor, four walls, two goals (triggers with their metal and net), the
		// portal under it, the kickoff blocker, the goal columns, the royale border and the container
		// its code rotates.
		static GameObject MakeStadium()
		{
			GameObject go = new GameObject("Stadium");
			go.SetActive(false);
			Stadium stadium = go.AddComponent<Stadium>();
			stadium.stadiumContainer = Child(go, "Container");
			Box(stadium.stadiumContainer, "Floor", new Vector3(0f, -0.5f, 0f), new Vector3(2f * wallX, 1f, 2f * goalZ + 6f));
			Box(stadium.stadiumContainer, "WallLeft", new Vector3(-wallX - 0.5f, 2f, 0f), new Vector3(1f, 4f, 2f * goalZ + 6f));
			Box(stadium.stadiumContainer, "WallRight", new Vector3(wallX + 0.5f, 2f, 0f), new Vector3(1f, 4f, 2f * goalZ + 6f));
			Box(stadium.stadiumContainer, "WallRed", new Vector3(0f, 2f, -goalZ - 3.5f), new Vector3(2f * wallX, 4f, 1f));
			Box(stadium.stadiumContainer, "WallBlue", new Vector3(0f, 2f, goalZ + 3.5f), new Vector3(2f * wallX, 4f, 1f));
			stadium.goalRed = MakeGoal(go, "GoalRed", -goalZ - 1f);
			stadium.goalBlue = MakeGoal(go, "GoalBlue", goalZ + 1f);
			stadium.columnRedLeft = Rendered(stadium.goalRed, "ColumnLeft");
			stadium.columnRedRight = Rendered(stadium.goalRed, "ColumnRight");
			stadium.columnBlueLeft = Rendered(stadium.goalBlue, "ColumnLeft");
			stadium.columnBlueRight = Rendered(stadium.goalBlue, "ColumnRight");
			Rendered(stadium.stadiumContainer, "CornerFlag").AddComponent<CornerFlag>().transform.localPosition = new Vector3(wallX - 0.5f, 0f, goalZ);
			// a ball that leaves the field falls back onto its centre (the penalties' and the cannon's
			// own portals are higher)
			GameObject centre = Child(go, "Centre");
			centre.transform.localPosition = new Vector3(0f, 0.3f, 0f);
			Trigger(go, "PortalFar", new Vector3(0f, -40f, 0f), new Vector3(400f, 10f, 400f)).AddComponent<PenaltiesPortalBall>().target = centre;
			stadium.blocker = Child(go, "Blocker");
			stadium.royaleBorder = Child(go, "RoyaleBorder");
			stadium.objects = new CObjectInfo[0];
			stadium.stadiumType = StadiumType.Classic;
			FillArt(stadium);
			return EngineLoop.MakePrefab(go);
		}

		static GameObject MakeGoal(GameObject stadium, string name, float z)
		{
			GameObject goal = Child(stadium, name);
			goal.transform.localPosition = new Vector3(0f, 1.2f, z);
			BoxCollider trigger = goal.AddComponent<BoxCollider>();
			trigger.isTrigger = true;
			trigger.size = new Vector3(6f, 2.4f, 2f);
			Goal g = goal.AddComponent<Goal>();
			g.goalMetalObject = Rendered(goal, "Metal");
			GameObject net = Rendered(goal, "Net");
			net.AddComponent<Cloth>();
			net.AddComponent<SetCurrentBallToCloth>();
			g.goalNetObjects = new GameObject[] { net };
			return goal;
		}

		// A child with a renderer and its own material (the goal's metal, net and columns).
		static GameObject Rendered(GameObject parent, string name)
		{
			GameObject go = Child(parent, name);
			go.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Diffuse"));
			return go;
		}

		static BoxCollider Box(GameObject parent, string name, Vector3 position, Vector3 size)
		{
			GameObject box = Child(parent, name);
			box.transform.localPosition = position;
			BoxCollider collider = box.AddComponent<BoxCollider>();
			collider.size = size;
			return collider;
		}
	}
}
