// The Lobby scene: CanvasMenu with the menu switch, and a root per screen (LobbyScene, DeckScene,
// ForgeScene, ShopScene, CampaignScene), each with its own Canvas: what the scene file would hold.
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
	/// <summary>
	/// Each screen gets a tab under Menu and a separate root of the same name with its own Canvas.
	/// The roots are handed to SceneManagers and to each screen's builder, and a shared confirm
	/// panel guards leaving a screen.
	/// </summary>
	public static class LobbyScene
	{
		/// <summary>
		/// The order is fixed: index 0 is the lobby, 1 deck, 2 forge, 3 shop, 4 campaign, and the
		/// SceneManagers assignments and builder calls below rely on it.
		/// </summary>
		public static readonly string[] Screens = { "LobbyScene", "DeckScene", "ForgeScene", "ShopScene", "CampaignScene" };

		public static void Build()
		{
			B.Obj("Main Camera", (Transform)null, typeof(Camera)).tag = "MainCamera";
			var menuCanvas = B.Obj("CanvasMenu", (Transform)null, typeof(Canvas));
			var managers = B.Obj("SceneManagers", menuCanvas, typeof(SceneManagers)).GetComponent<SceneManagers>();
			var menu = B.Obj("Menu", menuCanvas);
			var roots = new GameObject[Screens.Length];
			for (int i = 0; i < Screens.Length; i++)
			{
				var tab = B.Obj(Screens[i], menu, typeof(Image), typeof(Button), typeof(Animation));
				roots[i] = B.Obj(Screens[i], (Transform)null);
				// Copied per iteration because the lambda would otherwise capture the single loop
				// variable i, which is 5 by the time any tab is clicked.
				var screen = roots[i];
				tab.GetComponent<Button>().onClick.AddListener(() => managers.ChangeScene(screen));
				B.Obj("Canvas", roots[i], typeof(Canvas));
				// Only index 0, the lobby, skips this step.
				if (i > 0) B.Off(roots[i]);
			}
			managers.Menu = menu;
			managers.LobbyScene = roots[0];
			managers.DeckScene = roots[1];
			managers.ForgeScene = roots[2];
			managers.ShopScene = roots[3];
			managers.CampaignScene = roots[4];
			managers.panelConfirm = B.Off(B.Obj("PanelConfirm", menuCanvas, typeof(Image)));
			B.Text("Text", managers.panelConfirm, "YOUR DECK HAS UNSAVED CHANGES. LEAVE ANYWAY?");
			var confirm = managers.panelConfirm;
			var yes = B.Button("ButtonYes", confirm, "YES");
			// YES runs ConfirmChangeScene first and then hides the panel, in the order the
			// listeners were added.
			yes.onClick.AddListener(managers.ConfirmChangeScene);
			yes.onClick.AddListener(() => confirm.SetActive(false));
			B.Button("ButtonNo", confirm, "NO").onClick.AddListener(() => confirm.SetActive(false));
			B.Obj("TextComingSoon", menuCanvas, typeof(Text), typeof(Animation)).GetComponent<Text>().text = "COMING SOON";

			// The lobby builder alone receives every root; the other builders get only their own.
			LobbyMenu.Build(roots[0], roots);
			DeckMenu.Build(roots[1]);
			ForgeMenu.Build(roots[2]);
			ShopMenu.Build(roots[3]);
			CampaignMenu.Build(roots[4]);
			// Read from the deck root after DeckMenu.Build has run on it.
			managers.buttonSaveDeck = DeckMenu.SaveButton(roots[1]);
		}
	}
}
