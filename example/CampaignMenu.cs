// The campaign screen (root CampaignScene): carousel of worlds, requirement and world panels with
// their stages: what the scene file would hold.
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
	public static class CampaignMenu
	{
		public static void Build(GameObject root)
		{
			var canvas = B.Child(root, "Canvas");
			var cs = canvas.AddComponent<CampaignScript>();
			cs.campaignName = B.Tmp("CampaignName", canvas);
			cs.GoldPrize = Resources.Load<Sprite>("gold");
			cs.GemPrize = Resources.Load<Sprite>("gem");
			cs.StageComplete = Resources.Load<Sprite>("stage_complete");
			cs.StageIncomplete = Resources.Load<Sprite>("stage_incomplete");

			// The carousel of worlds: a world's button opens it once its lock is gone.
			var carousel = B.Obj("Carousel", canvas, typeof(ScrollSnapRect));
			cs.caruselContent = B.Obj("Content", carousel);
			for (int w = 1; w <= 6; w++)
			{
				var world = B.Obj("World" + w, cs.caruselContent, typeof(Image), typeof(Button), typeof(Animation));
				int n = w;
				world.GetComponent<Button>().enabled = false;
				world.GetComponent<Button>().onClick.AddListener(() => cs.ClickCarusel(n));
				B.Text("Text", world, "WORLD " + w);
				B.Image("Locked", world);
			}

			// The keys of a locked world (rank star and stage), or the stages won of an open one.
			cs.requirementPanel = B.Off(B.Obj("RequirementPanel", canvas, typeof(Image)));
			var closed = B.Obj("Closed", cs.requirementPanel);
			foreach (var key in new[] { "Star", "Level" })
			{
				var k = B.Obj(key, closed, typeof(Image));
				B.Text("Text", k);
				B.Off(B.Image("Check", k).gameObject);
			}
			cs.EloStar = closed.transform.Find("Star").GetComponent<Image>();
			B.Obj("ButtonKey", closed, typeof(Image), typeof(Button), typeof(BoxOutline), typeof(Animation)).GetComponent<Button>().onClick.AddListener(cs.UnlockWorld);
			var open = B.Off(B.Obj("Open", cs.requirementPanel));
			for (int s = 1; s <= 5; s++) B.Image("Stage" + s, open);
			cs.animationPanel = B.Off(B.Obj("AnimationPanel", canvas, typeof(Image)));

			// A world's stages: prize (card, gold or gems), won check and lock.
			cs.worldPanel = B.Off(B.Obj("WorldPanel", canvas, typeof(Image)));
			var stages = B.Obj("PanelStage", cs.worldPanel);
			for (int s = 1; s <= 5; s++)
			{
				var stage = B.Obj("Stage" + s, stages, typeof(Image), typeof(Button));
				int n = s;
				stage.GetComponent<Button>().onClick.AddListener(() => cs.ClickStage(n));
				B.Text("Text", stage, "STAGE " + s);
				var back = B.Obj("Back", stage, typeof(Image));
				B.Text("Text", B.Off(B.Image("Check", back).gameObject), "WON");
				B.Image("Locked", back);
				var card = B.Off(B.Obj("Card", back));
				B.Image("CardImage", card);
				B.Off(B.Image("Star", card).gameObject);
				var goldGem = B.Off(B.Obj("GoldGem", back));
				B.Image("Image", goldGem);
				B.Text("Text", goldGem);
			}

			B.Text("Text", B.Off(B.Obj("PanelLoading", canvas, typeof(Image))), "LOADING...");
		}
	}
}
