/*
 * Builds the menu scene. Register builds the shared prefabs once: the bundle box, three prefabs
 * per catalogue cart and the photo. It then registers a "Daydream" scene factory that hands those
 * same objects to Scene. Scene creates the menu's objects and wires their texts, buttons,
 * animators, sprites and clips into the chooser, album, about, purchase and magic window
 * components. Scenario objects are built before the cart items, because each cart item looks up
 * its scenario by SKU.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The menu scene ("Daydream"): scenario chooser with the catalogue, cart chooser, leaderboard, photo
/// album, about panel, purchase buttons and the magic window tutorial.
/// </summary>
public static class Menu
{
	public static void Register()
	{
		GameObject bundleBox = Build.Prefab("UltimatePackBox");
		Build.Label("DiscountText", bundleBox);
		// These three arrays line up index for index with Catalogue.Carts, and Scene reads them by
		// the same index when it fills each CartItem. For cart i, the prefabs are named
		// Name+"Menu", Name and Name+"Original".
		GameObject[] menuModels = Catalogue.Carts.Select(c => Model(c.Name + "Menu")).ToArray();
		GameObject[] rideCarts = Catalogue.Carts.Select(c => RideCart(c.Name)).ToArray();
		GameObject[] originalCarts = Catalogue.Carts.Select(c => RideCart(c.Name + "Original")).ToArray();
		GameObject photo = PhotoPrefab();
		// The lambda captures the prefabs built above, so every call of Scene receives the same
		// objects rather than new ones.
		Engine.AddScene("Daydream", () => Scene(bundleBox, menuModels, rideCarts, originalCarts, photo));
	}

	/// <summary>
	/// Gives a prefab a MeshRenderer. Menu models use it as is, and RideCart builds on top of it.
	/// </summary>
	static GameObject Model(string name)
	{
		GameObject model = Build.Prefab(name);
		model.Add<MeshRenderer>();
		return model;
	}

	/// <summary>A cart as the ride scene shows it: its animator and the camera and HUD spawn points.</summary>
	static GameObject RideCart(string name)
	{
		GameObject cart = Model(name);
		cart.Add<Animator>();
		// Left and right spawn points sit 0.4 m either side of the centre at 0.9 m height. The HUD
		// point is centred, 0.8 m up and 0.8 m forward.
		Build.Object("SpawnPoint_Left", cart, -0.4f, 0.9f, 0f);
		Build.Object("SpawnPoint_Right", cart, 0.4f, 0.9f, 0f);
		Build.Object("SpawnPoint_Arcade_HUD", cart, 0f, 0.8f, 0.8f);
		return cart;
	}

	static GameObject PhotoPrefab()
	{
		GameObject photo = Build.Prefab("Photo");
		VRInteractiveItem item = photo.Add<VRInteractiveItem>();
		// The mask component is added disabled.
		RectMask2D mask = Build.Object("PhotoMask", photo).Add<RectMask2D>(m => m.enabled = false);
		RawImage image = Build.Object("PhotoImage", photo).Add<RawImage>();
		// Photo is given the interactive item, mask and image created just above on the same
		// prefab.
		photo.Add<Photo>(p =>
		{
			p.VRInteractiveItem = item;
			p.Mask = mask;
			p.Image = image;
		});
		return photo;
	}

	static void Scene(GameObject bundleBox, GameObject[] menuModels, GameObject[] rideCarts, GameObject[] originalCarts, GameObject photo)
	{
		Build.MainCamera();
		GameObject menu = Build.Object("Menu");
		Text title = Build.Text("Title", menu);
		Text subtitle = Build.Text("Subtitle", menu);
		GameObject messageBox = Build.Object("MessageBox", menu);
		Animator messageAnimator = messageBox.Add<Animator>();
		Text messageText = Build.Text("MessageText", messageBox);

		GameObject panel = Build.Object("ScenariosPanel", menu);
		// Using the Select overload with an index passes each scenario's catalogue position to
		// ScenarioObject, which stores it as ScenarioUI.ID. The result must exist before the cart
		// items below search it.
		Scenario[] scenarios = Catalogue.Scenarios.Select((info, i) => ScenarioObject(panel, info, i)).ToArray();

		GameObject buttons = Build.Object("ChooserButtons", menu);
		// Build.Button returns the interactive item and, through out, its animator. The chooser
		// receives both for every button.
		VRInteractiveItem buyDownload = Build.Button("BuyDownload", buttons, out Animator buyDownloadAnimator);
		ButtonConfiguration buyDownloadConfiguration = buyDownload.gameObject.Add<ButtonConfiguration>(b =>
		{
			b.InsideIcon = Build.Object("BuyDownloadIcon", buyDownload.gameObject).Add<SpriteRenderer>();
			b.TextMeshPro = Build.Label("BuyDownloadText", buyDownload.gameObject);
		});
		VRInteractiveItem restore = Build.Button("Restore", buttons, out Animator restoreAnimator);
		VRInteractiveItem race = Build.Button("Race", buttons, out Animator raceAnimator);
		VRInteractiveItem singleplayer = Build.Button("Singleplayer", buttons, out Animator singleplayerAnimator);
		VRInteractiveItem multiplayer = Build.Button("Multiplayer", buttons, out Animator multiplayerAnimator);
		VRInteractiveItem shooter = Build.Button("Shooter", buttons, out Animator shooterAnimator);

		GameObject stage = Build.Object("CartStage", menu);
		GameObject spawnPoint = Build.Object("CartSpawnPoint", stage);
		VRInteractiveItem right = Build.Button("RightArrow", stage, out Animator rightAnimator);
		VRInteractiveItem left = Build.Button("LeftArrow", stage, out Animator leftAnimator);
		GameObject carts = Build.Object("Carts", menu);
		// Item i gets prefabs[i] from the three arrays built in Register, so their order must
		// match Catalogue.Carts.
		CartItem[] cartItems = Catalogue.Carts.Select((info, i) => Build.Object(info.Name, carts).Add<CartItem>(c =>
		{
			c.IsChristmas = info.Christmas;
			c.CartPrefabMenu = menuModels[i];
			c.CartPrefabScenario = rideCarts[i];
			c.CartPrefabOriginalScenario = originalCarts[i];
			// Enumerable.First throws InvalidOperationException if no scenario has this cart's
			// Sku, so every cart's Sku must match some scenario.
			c.OriginalScenario = scenarios.First(s => s.SKU == info.Sku);
			c.MaxForceX = info.MaxForceX;
			c.MaxForceY = info.MaxForceY;
			c.MaxTargetSpeed = info.MaxTargetSpeed;
			c.MinSecsOfAcceleration = info.MinSecsOfAcceleration;
		})).ToArray();
		CartChooser cartChooser = Build.Object("CartChooser", menu).Add<CartChooser>(c =>
		{
			c.CartSpawnPoint = spawnPoint;
			c.RightArrow = right;
			c.LeftArrow = left;
			c.RightArrowAnimator = rightAnimator;
			c.LeftArrowAnimator = leftAnimator;
			c.Carts = cartItems;
		});

		GameObject chooser = Build.Object("ScenarioChooser", menu);
		AudioSource preview = chooser.Add<AudioSource>();
		// ScenarioChooser is the hub: it holds the scenario list, the cart chooser, the message
		// box, and each button together with its animator.
		chooser.Add<ScenarioChooser>(s =>
		{
			s.Title = title;
			s.Subtitle = subtitle;
			s.MessageAnimator = messageAnimator;
			s.MessageText = messageText;
			s.BuyDownloadConfiguration = buyDownloadConfiguration;
			s.BuyDownloadButton = buyDownload;
			s.RestoreButton = restore;
			// The "Race" button is wired in as ArcadeButton.
			s.ArcadeButton = race;
			s.SingleplayerButton = singleplayer;
			s.MultiplayerButton = multiplayer;
			s.ShooterButton = shooter;
			s.BuyDownloadButtonAnimator = buyDownloadAnimator;
			s.RestoreButtonAnimator = restoreAnimator;
			s.ArcadeButtonAnimator = raceAnimator;
			s.SingleplayerButtonAnimator = singleplayerAnimator;
			s.MultiplayerButtonAnimator = multiplayerAnimator;
			s.ShooterButtonAnimator = shooterAnimator;
			// These sprites are loaded by asset name and handed to the chooser.
			s.BuyImage = Build.Asset<Sprite>("buy");
			s.SoonImage = Build.Asset<Sprite>("soon");
			s.DownloadImage = Build.Asset<Sprite>("download");
			s.DownloadingImage = Build.Asset<Sprite>("downloading");
			s.SelectCarImage = Build.Asset<Sprite>("select-car");
			s.SelectCarBlockedImage = Build.Asset<Sprite>("select-car-blocked");
			s.BeepSound1 = Build.Clip("beep1", 0.2f);
			s.BeepSound2 = Build.Clip("beep2", 0.2f);
			s.Scenarios = scenarios;
			s.CartChooser = cartChooser;
			s.AudioPreview = preview;
			s.BundlePackPrefab = bundleBox;
		});

		GameObject leaderboard = Build.Object("Leaderboard", menu);
		Boot.Leaderboard(leaderboard, "Menu", Build.Object("LeaderboardButtons", leaderboard));

		// The scenarios panel, chooser buttons and cart stage are passed as the album's
		// ElementsToHide.
		PhotoAlbum(menu, photo, panel, buttons, stage);

		GameObject about = Build.Object("About", menu);
		// Scales the About object to 0.6 on every axis.
		about.transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
		// Site starts inactive and is handed to AboutManager.
		GameObject site = Build.Object("Site", about, active: false);
		about.Add<AboutManager>(a =>
		{
			a.Site = site;
			a.InteractiveItem = about.Add<VRInteractiveItem>();
		});

		GameObject confirmation = Build.Object("BuyConfirmation", menu);
		confirmation.Add<Animator>();
		confirmation.Add<BuyMessageConfirmation>(b =>
		{
			b.TopMessageText = Build.Text("ConfirmationTitle", confirmation);
			b.MessageText = Build.Text("ConfirmationText", confirmation);
			// The out arguments write directly into the component's animator fields. Each Button
			// is added on the same object as its interactive item.
			b.BuyButtonInteractiveItem = Build.Button("ConfirmBuy", confirmation, out b.BuyButtonAnimatorController);
			b.BuyButton = b.BuyButtonInteractiveItem.gameObject.Add<Button>();
			b.CancelButtonInteractiveItem = Build.Button("ConfirmCancel", confirmation, out b.CancelButtonAnimatorController);
			b.CancelButton = b.CancelButtonInteractiveItem.gameObject.Add<Button>();
			b.BeepSound = Build.Clip("beep3", 0.2f);
		});

		GameObject buyPack = Build.Object("BuyUltimatePack", menu);
		buyPack.Add<BuyInteraction>(b =>
		{
			// The ultimate pack's SKU and price are fixed strings here, not read from the
			// catalogue.
			b.SKU = "ULTIMATE_PACK";
			b.Price = "5.99";
			b.ButtonInteractiveItem = buyPack.Add<VRInteractiveItem>();
		});

		GameObject magicWindow = Build.Object("MagicWindow", menu);
		// The magic window canvas and both tutorials start inactive, and MagicWindowCanvasManager
		// receives all three.
		GameObject canvas = Build.Object("MagicWindowCanvas", magicWindow, active: false);
		GameObject drag = Build.Object("DragTutorial", canvas, active: false);
		GameObject recenter = Build.Object("RecenterTutorial", canvas, active: false);
		magicWindow.Add<MagicWindowCanvasManager>(m =>
		{
			m.UICanvas2D = canvas;
			m.DragTutorial = drag;
			m.RecenterTutorial = recenter;
		});
	}

	/// <summary>
	/// Builds one scenario tile named after its SKU, with a mask child and a Locker child. It adds
	/// ScenarioUI carrying the index and a Scenario that copies the catalogue fields; the preview
	/// clip is named "preview " plus the SKU.
	/// </summary>
	static Scenario ScenarioObject(GameObject panel, ScenarioInfo info, int index)
	{
		GameObject go = Build.Object(info.Sku, panel);
		go.Add<VRInteractiveItem>();
		Build.Object(info.Sku + "Mask", go).Add<RectMask2D>();
		GameObject locker = Build.Object(info.Sku + "Locker", go);
		go.Add<ScenarioUI>(u => u.ID = index);
		return go.Add<Scenario>(s =>
		{
			s.Name = info.Name;
			s.Description = info.Description;
			s.SKU = info.Sku;
			s.OtherSKUsAllowd = info.OtherSkus;
			s.Price = info.Price;
			s.Free = info.Free;
			s.Soon = info.Soon;
			s.IsBundle = info.Bundle;
			s.SceneName = info.Scene;
			s.DownloadUrl = info.DownloadUrl;
			s.QualitySettingsName = info.Quality;
			s.ServerName = info.Board;
			s.Locker = locker;
			s.PreviewClip = Build.Clip("preview " + info.Sku, 10f);
			s.IsEmbedded = info.Embedded;
			s.RenderScale = info.RenderScale;
		});
	}

	/// <summary>
	/// Hidden collects any number of objects through params. Scene passes three.
	/// </summary>
	static void PhotoAlbum(GameObject menu, GameObject photo, params GameObject[] hidden)
	{
		GameObject album = Build.Object("PhotoAlbum", menu);
		// The CaptureAndSave object is created inactive.
		CaptureAndSave snapShot = Build.Object("CaptureAndSave", album, active: false).Add<CaptureAndSave>();
		GameObject principal = Build.Object("PrincipalPhoto", album);
		GameObject photos = Build.Object("Photos", album);
		GameObject leftHolder = Build.Object("AlbumLeftHolder", album);
		GameObject rightHolder = Build.Object("AlbumRightHolder", album);
		album.Add<PhotoAlbumManager>(a =>
		{
			a.SnapShot = snapShot;
			a.PrincipalPhoto = principal.Add<RawImage>();
			a.PrincipalPhotoInteractiveItem = principal.Add<VRInteractiveItem>();
			a.PrincipalPhotoAnimatorController = principal.Add<Animator>();
			a.PrefabPatterPhoto = photo;
			a.PhotosParent = photos;
			// The album button is parented to menu rather than album, unlike the album's other
			// buttons.
			a.AlbumPhotos = Build.Button("AlbumButton", menu, out a.AlbumPhotoAnimator);
			a.AlbumLeftButton = Build.Button("AlbumLeft", leftHolder, out a.AlbumLeftButtonAnimator);
			a.AlbumRightButton = Build.Button("AlbumRight", rightHolder, out a.AlbumRightButtonAnimator);
			a.GallerySaveButtonInteractiveItem = Build.Button("SaveToGallery", album, out a.GallerySaveButtonAnimator);
			a.DeletePhotoButton = Build.Button("DeletePhoto", album, out a.DeletePhotoAnimator);
			a.BackButton = Build.Button("AlbumBack", album, out a.BackButtonAnimator);
			a.NoPhotosPanel = Build.Object("NoPhotosPanel", album);
			a.AlbumPhotosPanel = Build.Object("AlbumPhotosPanel", album);
			a.AlbumPhotosOthers = Build.Object("AlbumPhotosOthers", album);
			a.AlbumPhotosTitle = Build.Object("AlbumPhotosTitle", album);
			a.ElementsToHide = hidden;
		});
	}
}
