// The prefabs that the scripts load with Resources.Load (CardPrefab, GenericAlert, PopDown) and the
// collection cell that the scrollers copy: what the prefab files would hold.
using DG.Tweening;
using EnhancedScrollerDemos.SuperSimpleDemo;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
	public static class Prefabs
	{
		static readonly string[] Particles = { "Particle_appear", "Particle_disappear", "Particle_buff", "Particle_debuff", "Particle_play", "Particle_fire", "Particle_water", "Particle_shield", "Particle_pierce", "Particle_epic" };

		/// <summary>The collection cell: a card with CellViewCard (scrollers' cellViewPrefab).</summary>
		public static GameObject Cell;

		public static void Register()
		{
			Engine.Build(() =>
			{
				Engine.RegisterPrefab("CardPrefab", Card("CardPrefab"));
				Engine.RegisterPrefab("GenericAlert", Dialog("GenericAlert"));
				Engine.RegisterPrefab("PopDown", Dialog("PopDown"));
				Cell = Card("CellCard", typeof(CellViewCard));
				Engine.RegisterPrefab("CellCard", Cell);
			});
		}

		/// <summary>A card: the front with its four sides, life, art, skills, stars, border, quantity and
		/// check; the back; the enlarged-view panels and the effects.</summary>
		public static GameObject Card(string name, params System.Type[] extra)
		{
			var card = B.Obj(name, (Transform)null, typeof(Image), typeof(CanvasGroup), typeof(CardScript), typeof(DragHandler), typeof(DOTweenAnimation));
			foreach (var t in extra) card.AddComponent(t);
			var front = B.Obj("Front", card, typeof(Image), typeof(Animation), typeof(Canvas));
			foreach (var side in new[] { "Top", "Right", "Bot", "Left" }) B.Tmp("Text", B.Obj(side, front, typeof(Image)));
			B.Tmp("TextLife", B.Obj("Life", front, typeof(Image)));
			B.Image("Image", front);
			B.Tmp("TextGrow", B.Obj("Grow", front, typeof(Image)));
			B.Tmp("TextWeakness", B.Obj("Weakness", front, typeof(Image)));
			B.Image("Pierce", front);
			B.Tmp("TextArmor", B.Obj("Armor", front, typeof(Image)));
			B.Tmp("TextLeader", B.Obj("Fire", front, typeof(Image)));
			B.Tmp("TextLeader", B.Obj("Water", front, typeof(Image)));
			foreach (var stars in new[] { "Stars1", "Stars2" })
			{
				var s = B.Off(B.Obj(stars, front));
				B.Image("Star", s);
			}
			B.Image("Border", front);
			B.Off(B.Image("Check", front).gameObject);
			B.Text("TextQuantity", front);
			B.Image("Back", card).color = new Color(1, 1, 1, 0);
			B.Off(B.Obj("PanelBig", card, typeof(Image)));
			var panelName = B.Off(B.Obj("PanelName", card, typeof(Image)));
			card.GetComponent<CardScript>().CardName = B.Text("CardName", panelName).gameObject;
			B.Off(B.Image("Stars1", panelName).gameObject);
			B.Off(B.Image("Stars2", panelName).gameObject);
			foreach (var p in Particles) B.Off(B.Obj(p, card, typeof(ParticleSystem)));
			return card;
		}

		/// <summary>An alert or pop-down: title, content and the button that closes it.</summary>
		static GameObject Dialog(string name)
		{
			var d = B.Obj(name, (Transform)null, typeof(Image), typeof(GenericAlertScript));
			var script = d.GetComponent<GenericAlertScript>();
			script.Title = B.Tmp("Title", d);
			script.Content = B.Tmp("Content", d);
			B.Button("ButtonOk", d, "OK").onClick.AddListener(script.DestroyMe);
			return d;
		}
	}
}
