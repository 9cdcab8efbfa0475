// Stand-in for the Unity player (host/): the world: WorldManager and its prefabs, the pool, the terrain, themes, peak rewards.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static partial class MainScene
{
	public const float PlatformWidth = 0.3f;
	static readonly int Ground = LayerMask.NameToLayer("Ground");

	static void World(CameraController cam)
	{
		var w = Obj(nameof(WorldManager)).AddComponent<WorldManager>();

		var platform = Prefab("Platform", "FlatTerrain");
		platform.layer = Ground;
		platform.AddComponent<BoxCollider2D>().size = new Vector2(1f, PlatformWidth);
		w.platformPrefab = platform;
		w.terrainContainerPrefab = Prefab("TerrainContainer");

		var small = Prefab("SmallCarrot", "Carrot");
		small.AddComponent<CircleCollider2D>().isTrigger = true;
		small.GetComponent<CircleCollider2D>().radius = 0.4f;
		small.AddComponent<Animator>();
		Sr(Obj("Sprite", Obj("Carrot", small.transform).transform), Spr("Carrot", 0.4f, 0.6f));
		Set(small.AddComponent<SmallCarrotController>(), "value", 1);
		w.smallCarrotPrefab = small;

		var big = Prefab("BigCarrot", "Carrot");
		big.AddComponent<CircleCollider2D>().isTrigger = true;
		big.GetComponent<CircleCollider2D>().radius = 0.8f;
		big.AddComponent<Animator>();
		var bc = big.AddComponent<BigCarrotController>();
		Set(bc, "bigCarrotSprites", new[] { Sr(Obj("BigCarrotSprite", big.transform), Spr("BigCarrot", 1f, 1.4f)) });
		Set(bc, "smallCarrotParticleSystem", Particles("SmallCarrots", big.transform, 10));
		Set(bc, "confettiParticleSystem", Particles("Confetti", big.transform, 0));
		w.bigCarrotPrefab = big;
		w.bigCarrotBase = Obj("BigCarrotBase", big.transform);
		Sr(w.bigCarrotBase);

		var fall = Prefab("Waterfall", "Waterfall");
		fall.AddComponent<BoxCollider2D>().isTrigger = true;
		Sr(fall);
		w.waterfallPrefab = fall;

		w.bushPrefab = Prefab("Bush");
		Sr(w.bushPrefab, Spr("Bush", 1.2f, 0.8f));
		for (int i = 0; i < 3; i++) Sr(Obj("Egg" + i, w.bushPrefab.transform));
		w.grass1Prefab = Grass("Grass1", 0.9f, 0.5f);
		w.grass2Prefab = Grass("Grass2", 0.6f, 0.4f);
		w.springPrefab = Prefab("Spring");
		Sr(w.springPrefab);
		w.bigDirtPatchPrefab = Prefab("BigDirtPatch");
		Sr(w.bigDirtPatchPrefab, Spr("BigDirtPatch", 0.6f, 0.4f));
		w.smallDirtPatchPrefab = Prefab("SmallDirtPatch");
		Sr(w.smallDirtPatchPrefab, Spr("SmallDirtPatch", 0.3f, 0.2f));
		w.propPrefab = Prefab("Prop");
		Sr(w.propPrefab, Spr("Prop", 1f, 2f));
		Sr(Obj("Couplet", w.propPrefab.transform));
		Sr(Obj("Overlay", w.propPrefab.transform));

		var sign = Prefab("MountainSign");
		sign.AddComponent<Animator>();
		var ms = sign.AddComponent<MountainSign>();
		Set(ms, "numberText", Obj("Number", Obj("Canvas", sign.transform, true).transform, true).AddComponent<Text>());
		Set(ms, "pole", Obj("Pole", sign.transform));
		Set(ms, "flag", Obj("Flag", sign.transform));
		w.mountainSignPrefab = sign;

		var pole = Prefab("FlagPole");
		pole.AddComponent<Animator>();
		var fp = pole.AddComponent<FlagPole>();
		var signCanvas = Obj("SignCanvas", pole.transform, true);
		Obj("Number", signCanvas.transform, true).AddComponent<Text>();
		Set(fp, "sign", Obj("Sign", pole.transform));
		Set(fp, "signCanvas", signCanvas);
		Set(fp, "flag", Obj("Flag", pole.transform));
		w.flagPolePrefab = pole;

		w.spikeStripPrefab = Prefab("SpikeStrip");
		Sr(w.spikeStripPrefab, Spr("Spikes", 0.5f, 0.4f));
		w.cagedBunnyPrefab = Prefab("CagedBunny");
		Sr(w.cagedBunnyPrefab, Spr("Cage", 1.6f, 2f));
		w.cagedBreakPrefab = Prefab("CageBreak");
		Sr(w.cagedBreakPrefab);

		w.clouds1 = Particles("Clouds1", cam.transform, 0);
		w.clouds2 = Particles("Clouds2", cam.transform, 0);
		w.normalCloudMaterial = Asset<Material>("Clouds");
		w.chineseCloudMaterial = Asset<Material>("ChineseClouds");
		Set(w, "eggSprites", Enumerable.Range(0, 3).Select(i => Spr("Egg" + i, 0.4f, 0.5f)).ToArray());
		foreach (var f in new[] { "idolBeamsLeft", "idolBeamsRight" })
		{
			var g = Obj(f, cam.transform);
			g.AddComponent<Animator>();
			Set(w, f, g);
		}

		var pool = Obj(nameof(PoolManager)).AddComponent<PoolManager>();
		var ti = Obj(nameof(TerrainIllustrator)).AddComponent<TerrainIllustrator>();
		ti.illustrationLayerPrefab = Prefab("IllustrationLayer");

		var wf = Obj("WaterfallSFX");
		Audio(wf);
		wf.AddComponent<WaterfallSFXController>();

		var angels = Obj(nameof(RevivingAngels), cam.transform);
		angels.AddComponent<Animator>().AddEvent("Revive", nameof(RevivingAngels.OnAnimationEnded), 1.2f);
		angels.AddComponent<RevivingAngels>();

		Themes();
	}

	static GameObject Grass(string name, float w, float h)
	{
		var g = Prefab(name);
		Sr(g, Spr(name, w, h));
		var outline = Obj("Outline", g.transform);
		outline.transform.localPosition = new Vector3(0, 0, 0.01f);
		Sr(outline);
		g.AddComponent<Decoration>().decorationOutline = outline;
		return g;
	}

	static ParticleSystem Particles(string name, Transform parent, int count)
	{
		var g = Obj(name, parent);
		var ps = g.AddComponent<ParticleSystem>();
		if (count > 0) ps.emission.SetBursts(new[] { new ParticleSystem.Burst(0, (short)count) });
		return ps;
	}

	// One theme per ThemeId, the default colours with a distinct terrain colour each.
	static void Themes()
	{
		var db = ScriptableObject.CreateInstance<ThemeDatabase>();
		var ids = (ThemeId[])Enum.GetValues(typeof(ThemeId));
		Set(db, "themes", ids.Select((id, i) =>
		{
			var t = new Theme(id.ToString(), (int)id);
			if (i > 0) t.SecondTerrainColor = Color.HSVToRGB(i / (float)ids.Length, 0.6f, 1f);
			return t;
		}).ToList());
		var tm = Obj(nameof(ThemeManager)).AddComponent<ThemeManager>();
		Set(tm, "themeDatabase", db);
	}
}
