// Stand-in for the Unity player (host/): the player with its bunnies, BunniesManager, the peak rewards, and the bunny cards of the bunnies screen.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Id = BunniesManager.BunnyId;
using Rarity = ShopBunnyController.BunnyRarity;
using Cat = ShopBunnyController.Category;

public static partial class MainScene
{
	static readonly Dictionary<Id, Bunny> bunnies = new Dictionary<Id, Bunny>();
	static Bunny Bunny(Id id) => bunnies[id];

	// The roster: lists as BunniesManager and BingoCard hold them, premium numbers as MonetizationManager sells them.
	// A bunny is in the scene when it has a card: premium bunnies without a product number are left out.
	public static class Roster
	{
		public static readonly Id[] Shop = { Id.SPOOKYBUNNY, Id.POOBUNNY, Id.SHINYBUNNY, Id.RETROBUNNY, Id.GHOSTBUNNY, Id.SENIORBUNNY, Id.UNICORNBUNNY,
			Id.PIRATEBUNNY, Id.FROSTYBUNNY, Id.CAVEBUNNY, Id.PRINCESSBUNNY, Id.BOSSBUNNY, Id.GLADIATORBUNNY, Id.ASTROBUNNY, Id.SIRBUNNY };
		public static readonly Id[] Mountain = { Id.MANIACBUNNY, Id.DUMMYBUNNY, Id.CLOWNBUNNY, Id.KUNGFUBUNNY, Id.BADBUNNY, Id.BONEBUNNY };
		public static readonly int[] MountainNumbers = { 2, 4, 6, 8, 10, 12 };
		public static readonly Id[] Bingo = { Id.ZOMBIEBUNNY, Id.ALIENBUNNY, Id.MIMEBUNNY, Id.SAMURAIBUNNY, Id.ROBOBUNNY, Id.GOTHBUNNY };
		public static readonly Dictionary<Id, int> Premium = ("GROOVY 1 CHINESEPRINCESS 3 EMPEROR 4 MONEYGOD 5 MONKEYKING 6 SHIBA 7 CATGIRL 8 CATBOY 9 " +
			"VIKING 13 RUSKI 14 VAMPIRE 15 SUPER 16 POLICE 17 CACTUS 18 EASTER 19 GIRL 21 BOY 22 CHEF 24 FARMER 25 IDOL 26 REFEREE 27 " +
			"CHEERLEADER 28 FOOTBALL 29 MATRYOSHKA 30 STARBEAR- 31 COWBOYBEAR- 32 TEACHER 33 STUDENT 34 PROFESSOR 35 PUMPKIN 38 FATPIG- 39")
			.Split(' ').Select((s, i) => (s, i)).GroupBy(x => x.i / 2, x => x.s)
			.ToDictionary(g => Parse(g.First()), g => int.Parse(g.Last()));
		static Id Parse(string s) => (Id)Enum.Parse(typeof(Id), s.EndsWith("-") ? s.TrimEnd('-') : s + "BUNNY");

		public static Rarity ShopRarity(Id id)
		{
			int i = Array.IndexOf(Shop, id);
			return i < 2 ? Rarity.COMMON : i < 8 ? Rarity.RARE : Rarity.EPIC;
		}
		public static Rarity PremiumRarity(int n) => n <= 19 ? Rarity.EPIC : n <= 35 ? Rarity.RARE : Rarity.COMMON;
		public static int Price(Rarity r) => r == Rarity.COMMON ? 500 : r == Rarity.RARE ? 1000 : 1500;
	}

	static GameObject Player()
	{
		var g = Obj("Player");
		g.tag = "Player";
		g.transform.position = PlayerStart;
		g.AddComponent<Rigidbody2D>().gravityScale = 0;
		g.AddComponent<BoxCollider2D>().size = new Vector2(1.5f, 1.64f);
		var circle = g.AddComponent<CircleCollider2D>();
		circle.radius = 0.8f;
		circle.enabled = false;
		g.AddComponent<TrailRenderer>();
		g.AddComponent<ParticleSystem>();
		g.AddComponent<AudioListener>();
		var pc = g.AddComponent<PlayerController>();
		pc.spriteRenderer = Sr(g);
		pc.splashPrefab = Prefab("Splash");
		pc.pelletSprite = Spr("Pellet", 0.2f, 0.2f);
		pc.minSquashTime = 0.3f;
		pc.maxSquashTime = 1.1f;
		return g;
	}

	static void Bunnies(GameObject player)
	{
		bunnies.Clear();
		var names = Enum.GetNames(typeof(LocalizableElementId));
		var themes = Enum.GetNames(typeof(ThemeId));
		foreach (var id in new[] { Id.FATBUNNY }.Concat(Roster.Premium.Keys).Concat(Roster.Shop).Concat(Roster.Mountain).Concat(Roster.Bingo))
		{
			var g = Obj(id.ToString(), player.transform);
			var b = g.AddComponent<Bunny>();
			b.bunnyId = id;
			b.sprite = Spr(id.ToString(), 1.5f, 1.6f);
			b.bunny = Obj("Body", g.transform).AddComponent<Animator>();
			Sr(b.bunny.gameObject, b.sprite);
			var outline = Obj("Outline", g.transform);
			b.outline = outline.AddComponent<Animator>();
			Sr(Obj("OutlineSprite", outline.transform));
			b.smack = Obj("Smack", g.transform);
			Sr(b.smack);
			b.smack.SetActive(false);
			b.jumpAudio = GameAudio<BunnyAudio>(g, "Jump");
			string bare = id.ToString().Replace("BUNNY", "");
			string nm = id == Id.TEACHERBUNNY ? "TeacherBella" : id == Id.STUDENTBUNNY ? "Kiki" : id == Id.PROFESSORBUNNY ? "ProfessorLeo"
				: names.FirstOrDefault(n => n.Equals(id.ToString(), StringComparison.OrdinalIgnoreCase));
			if (nm != null) Set(b, "bunnyNameId", Enum.Parse(typeof(LocalizableElementId), nm));
			string th = themes.FirstOrDefault(n => n.Equals(bare, StringComparison.OrdinalIgnoreCase) || (id == Id.GROOVYBUNNY && n == "Disco"));
			if (th != null) Set(b, "themeId", Enum.Parse(typeof(ThemeId), th));
			Set(b, "foregroundProp", Spr("prop_" + bare.ToLowerInvariant(), 1f, 2f));
			Set(b, "nearBackgroundProp", Spr("near_" + bare.ToLowerInvariant(), 2f, 2f));
			Set(b, "farBackgroundProp", Spr("far_" + bare.ToLowerInvariant(), 2f, 2f));
			bunnies[id] = b;
		}
		var bm = Obj(nameof(BunniesManager)).AddComponent<BunniesManager>();
		bm.bunnies = bunnies.Values.ToArray();

		var prm = Obj(nameof(PeakRewardsManager)).AddComponent<PeakRewardsManager>();
		prm.mountainIndices = Roster.MountainNumbers;
		prm.rewardBunnies = Roster.Mountain.Select(Bunny).ToArray();
		var star = Prefab("PeakRewardStar");
		for (int i = 0; i < 2; i++) Sr(Obj(i == 0 ? "OpaqueStar" : "TransparentStar", star.transform)).gameObject.AddComponent<Animator>();
		star.AddComponent<PeakRewardStarController>();
		prm.peakRewardStarPrefab = star;
	}

	// After the UI: the bunny cards of the bunnies screen, under its rarity, mountain and bingo parents.
	static void Cards()
	{
		var ui = Find<BunniesUIController>();
		Transform Parent(Rarity r) => r == Rarity.EPIC ? ui.epicBunniesParent : r == Rarity.RARE ? ui.rareBunniesParent : ui.commonBunniesParent;
		// The default bunny is a shop card at no price: BunniesUIController hides cards of other categories in the shop lists.
		Card(ui.commonBunniesParent, Id.FATBUNNY, Cat.SHOP, Rarity.NONE, 0, 0);
		foreach (var kv in Roster.Premium.OrderBy(kv => kv.Value))
		{
			var r = Roster.PremiumRarity(kv.Value);
			Card(Parent(r), kv.Key, (Cat)Enum.Parse(typeof(Cat), "PREMIUM" + kv.Value), r, 0, 0);
		}
		foreach (var id in Roster.Shop)
		{
			var r = Roster.ShopRarity(id);
			Card(Parent(r), id, Cat.SHOP, r, Roster.Price(r), 0);
		}
		for (int i = 0; i < Roster.Mountain.Length; i++) Card(ui.mountainBunniesParent, Roster.Mountain[i], Cat.MOUNTAIN, Rarity.NONE, 0, Roster.MountainNumbers[i]);
		for (int i = 0; i < Roster.Bingo.Length; i++) Card(ui.bingoBunniesParent, Roster.Bingo[i], Cat.BINGO, Rarity.NONE, 0, i + 1);
	}

	static void Card(Transform parent, Id id, Cat cat, Rarity r, int price, int mountain)
	{
		var g = Obj(id.ToString(), parent, true);
		g.AddComponent<Image>();
		var c = g.AddComponent<ShopBunnyController>();
		g.AddComponent<Button>().onClick.AddListener(c.OnClick);
		c.bunnyId = id;
		c.category = cat;
		c.rarity = r;
		c.carrotPrice = price;
		c.mountainUnlockedAt = mountain;
		c.bunnySprite = Obj("Sprite", g.transform, true).AddComponent<Image>();
		c.bunnySprite.sprite = Bunny(id).sprite;
		var name = Obj("Name", g.transform, true);
		name.AddComponent<Text>();
		Set(name.AddComponent<LocalizableUIElement>(), "localizableElementId",
			typeof(Bunny).GetField("bunnyNameId", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(Bunny(id)));
		c.priceTag = Obj("PriceTag", g.transform, true);
		c.priceText = Obj("PriceText", c.priceTag.transform, true).AddComponent<Text>();
	}
}
