// Scene "effects": the flames (a fireball flame, a flame caught over the paraboloid, a thrown flame), the rays
// over spheres, the guide tube with its head and cap, and an EnemySpawner spawning the PathEnemy prefab.
using UnityEngine;
using static SceneTools;

public static class EffectsScene {

	public static GameObject Build(){
		GameObject scene = new GameObject("EffectsScene");
		scene.SetActive(false);

		Flame(scene, "FireballFlame", FireMesh.FlameType.Fireball, Vector3.zero);
		Flame(scene, "EatFireFlame", FireMesh.FlameType.EatFire, new Vector3(3f, 0f, 0f));

		GameObject thrown = Child(scene, "ThrownFlame");
		thrown.transform.position = new Vector3(-3f, 0f, 0f);
		Renderer(thrown, "Flame");
		FireMesh_ thrownFlame = thrown.AddComponent<FireMesh_>();
		thrownFlame.N = 50;
		thrownFlame.width = 0.1f;
		thrownFlame.lengthCurve = 0.3f;
		thrownFlame.maxTime = 1f;
		thrownFlame.maxVel = 1f;
		thrownFlame.randomVel = 0.2f;
		thrownFlame.anim = Curve(0f, 0f, 0.5f, 1f, 1f, 0f);

		GameObject raysObject = Child(scene, "Rays");
		raysObject.transform.position = new Vector3(0f, 3f, 0f);
		Renderer(raysObject, "Rays");
		RaysOverSphere rays = raysObject.AddComponent<RaysOverSphere>();
		rays.numberSegments = 20;
		rays.step = 0.02f;
		rays.minNumberPoints = 5;
		rays.maxNumberPoints = 15;
		rays.timeRays = 4f;
		rays.durationRays = 1f;

		// The two arcs are circles touching at the origin (a figure of eight); the head carries the cap.
		GameObject tube = Child(scene, "GuideTube");
		Renderer(tube, "Guide");
		GameObject head = Child(scene, "Guide");
		GuideScript guide = head.AddComponent<GuideScript>();
		GameObject cap = Child(head, "GuideCap");
		Renderer(cap, "Guide");
		guide.meshFilter = tube.GetComponent<MeshFilter>();
		guide.meshTapasFilter = cap.GetComponent<MeshFilter>();
		guide.anim = Curve(0f, 0.2f, 1f, 1f);
		guide.velTime = 2f;
		guide.widthTube = 0.2f;
		guide.lengthTube = 0.5f;
		guide.angle = 1f;
		guide.pointsPerLine = 8;
		guide.numberSegments = 10;
		guide.vel = 0.5f;
		guide.oneSide = new Vector3(1.5f, 0f, 0f);
		guide.radOne = 1.5f;
		guide.otherSide = new Vector3(-1.5f, 0f, 0f);
		guide.radOther = 1.5f;

		GameObject pathEnemy = Host.Prefab(new GameObject("PathEnemy"));
		Renderer(pathEnemy, "Path");
		PathEnemy path = pathEnemy.AddComponent<PathEnemy>();
		path.lenghtLine = 2f;
		path.widthLine = 0.05f;
		path.pointsLine = 10;
		Child(scene, "EnemySpawner").AddComponent<EnemySpawner>().enemy = pathEnemy;

		return scene;
	}

	static void Flame(GameObject scene, string name, FireMesh.FlameType type, Vector3 position){
		GameObject go = Child(scene, name);
		go.transform.position = position;
		SceneTools.Flame(go, type);
	}
}
