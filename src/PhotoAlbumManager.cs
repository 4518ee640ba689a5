/*
 * Runs a VR photo album that lists saved photos from a directory of big images paired with a
 * directory of small thumbnails, pages them five at a time, shows the selected photo enlarged, and
 * lets the user save it to the gallery or delete it. ShowPhotos resets the album and calls
 * ConfigPhotoAlbum. That method reconciles the two directories and configures a Pagination
 * component, whose OnElementReadyToShow event hands an index into photosFilesName to
 * Pagination_OnElementReadyToShow, which builds a thumbnail and starts an asynchronous image load.
 * photosFilesName, Photos and SelectedImageIndex are shared by the thumbnail callback, the
 * principal-photo loader, the arrow buttons and deletion. Start wires only the album entry button;
 * AddListeners must be called for the album's own buttons to respond, and RemoveListeners undoes
 * it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

using System.IO;

public class PhotoAlbumManager : IController<PhotoAlbumManager> {

    public CaptureAndSave SnapShot;

	public RawImage PrincipalPhoto;
    public VRInteractiveItem PrincipalPhotoInteractiveItem;
    public Animator PrincipalPhotoAnimatorController;

    public GameObject PrefabPatterPhoto;
    public GameObject PhotosParent;
	public List<Photo> Photos;

    public VRInteractiveItem AlbumPhotos;
    public VRInteractiveItem AlbumLeftButton;
    public VRInteractiveItem AlbumRightButton;
    public VRInteractiveItem FacebookShareButtonInteractiveItem;
    public VRInteractiveItem GallerySaveButtonInteractiveItem;
    public VRInteractiveItem DeletePhotoButton;
    public VRInteractiveItem BackButton;

    public Animator AlbumLeftButtonAnimator;
    public Animator AlbumRightButtonAnimator;
    public Animator FacebookShareButtonAnimator;
    public Animator GallerySaveButtonAnimator;
    public Animator AlbumPhotoAnimator;
    public Animator DeletePhotoAnimator;
    public Animator BackButtonAnimator;

	public GameObject NoPhotosPanel;
	public GameObject AlbumPhotosPanel;
    public GameObject AlbumPhotosOthers;
    public GameObject AlbumPhotosTitle;
    public GameObject[] ElementsToHide;	

    /// <summary>
    /// Items per page, used both when configuring Pagination and in DeletePhoto's page and slot
    /// arithmetic.
    /// </summary>
    private static int NUMBER_OF_ITEMS_PER_PAGE = 5;

    private ScenarioChooser scenarioChooser;
    private Pagination pagination;
    /// <summary>
    /// Full paths of the big images, in Directory.GetFiles order; indices into this array are the
    /// IDs used by pagination and SelectedImageIndex, and each small path is derived by swapping
    /// the big directory path for the small one.
    /// </summary>
    private string[] photosFilesName;
	/// <summary>
	/// -1 means nothing is selected; the first thumbnail created after a reset sets it to 0.
	/// </summary>
	public int SelectedImageIndex = -1;

	/// <summary>
	/// These flags record where the gaze is. isOverFacebook is set by the delete button's handlers,
	/// and together with isOverGallery it keeps the principal photo's overlay open while the gaze
	/// moves from the photo onto a button.
	/// </summary>
	private bool isOverFacebook;
	private bool isOverPrincipalImage;
	private bool isOverGallery;

    /// <summary>
    /// SavePhoto checks only the first entry, while RequestPermissions asks for both.
    /// </summary>
    private readonly string[] permissions = { "android.permission.READ_EXTERNAL_STORAGE", "android.permission.WRITE_EXTERNAL_STORAGE" };

    /// <summary>
    /// The save and share buttons start hidden and are only shown while the gaze is over the
    /// principal photo. The album starts hidden, and the CaptureAndSave fallback search includes
    /// inactive children.
    /// </summary>
    private void Start () {
        scenarioChooser = FindObjectOfType<ScenarioChooser>();
        if (FacebookShareButtonInteractiveItem != null) {
            FacebookShareButtonInteractiveItem.gameObject.SetActive(false);
        }
        if (GallerySaveButtonInteractiveItem != null) {
		    GallerySaveButtonInteractiveItem.gameObject.SetActive(false);
        }
        AlbumPhotosTitle.SetActive(false);
        ShowOrHideAlbum(false);
        Photos = new List<Photo>();
        if (!SnapShot) {
            SnapShot = GetComponentInChildren<CaptureAndSave>(true);
        }
		// The entry button is subscribed here rather than in AddListeners, so it responds from the
		// menu before the album's listeners exist.
		AlbumPhotos.OnClick += AlbumPhotos_OnClick;
		AlbumPhotos.OnOver += AlbumPhotos_OnOver;
		AlbumPhotos.OnOut += AlbumPhotos_OnOut;
	}

	/// <summary>
	/// Each call adds another subscription to every event, so calls must be paired one-to-one with
	/// RemoveListeners or handlers will fire more than once.
	/// </summary>
	public void AddListeners() {
		AlbumLeftButton.OnClick += AlbumLeftButton_OnClick;
		AlbumLeftButton.OnOver += AlbumLeftButton_OnOver;
		AlbumLeftButton.OnOut += AlbumLeftButton_OnOut;
        
		AlbumRightButton.OnClick += AlbumRightButton_OnClick;
		AlbumRightButton.OnOver += AlbumRightButton_OnOver;
		AlbumRightButton.OnOut += AlbumRightButton_OnOut;

		if (FacebookShareButtonInteractiveItem != null) {
			FacebookShareButtonInteractiveItem.OnClick += FacebookShareButtonInteractiveItem_OnClick;
			FacebookShareButtonInteractiveItem.OnOver += FacebookShareButtonInteractiveItem_OnOver;
			FacebookShareButtonInteractiveItem.OnOut += FacebookShareButtonInteractiveItem_OnOut;
		}


        if (GallerySaveButtonInteractiveItem != null) {
		    GallerySaveButtonInteractiveItem.OnClick += GallerySaveButtonInteractiveItem_OnClick;
		    GallerySaveButtonInteractiveItem.OnOver	 += GallerySaveButtonInteractiveItem_OnOver;
		    GallerySaveButtonInteractiveItem.OnOut += GallerySaveButtonInteractiveItem_OnOut;
        }

		DeletePhotoButton.OnClick += DeletePhotoButton_OnClick;
		DeletePhotoButton.OnOver += DeletePhotoButton_OnOver;
		DeletePhotoButton.OnOut += DeletePhotoButton_OnOut;

		PrincipalPhotoInteractiveItem.OnOver += PrincipalPhotoInteractiveItem_OnOver;
		PrincipalPhotoInteractiveItem.OnOut += PrincipalPhotoInteractiveItem_OnOut;

        BackButton.OnClick += BackButton_OnClick;
        BackButton.OnOver += BackButton_OnOver;
        BackButton.OnOut += BackButton_OnOut;

        // The capture listeners are static events, subscribed only when a CaptureAndSave component
        // was found.
        if (SnapShot) {
            CaptureAndSaveEventListener.onSuccess += CaptureAndSaveEventListener_onSuccess;
            CaptureAndSaveEventListener.onError += CaptureAndSaveEventListener_onError;
        }
	}

    public void RemoveListeners() {
        AlbumLeftButton.OnClick -= AlbumLeftButton_OnClick;
        AlbumLeftButton.OnOver -= AlbumLeftButton_OnOver;
        AlbumLeftButton.OnOut -= AlbumLeftButton_OnOut;

        AlbumRightButton.OnClick -= AlbumRightButton_OnClick;
        AlbumRightButton.OnOver -= AlbumRightButton_OnOver;
        AlbumRightButton.OnOut -= AlbumRightButton_OnOut;

        if (FacebookShareButtonInteractiveItem != null) {
            FacebookShareButtonInteractiveItem.OnClick -= FacebookShareButtonInteractiveItem_OnClick;
            FacebookShareButtonInteractiveItem.OnOver -= FacebookShareButtonInteractiveItem_OnOver;
            FacebookShareButtonInteractiveItem.OnOut -= FacebookShareButtonInteractiveItem_OnOut;
        }


        if (GallerySaveButtonInteractiveItem != null) {
            GallerySaveButtonInteractiveItem.OnClick -= GallerySaveButtonInteractiveItem_OnClick;
            GallerySaveButtonInteractiveItem.OnOver -= GallerySaveButtonInteractiveItem_OnOver;
            GallerySaveButtonInteractiveItem.OnOut -= GallerySaveButtonInteractiveItem_OnOut;
        }

        DeletePhotoButton.OnClick -= DeletePhotoButton_OnClick;
        DeletePhotoButton.OnOver -= DeletePhotoButton_OnOver;
        DeletePhotoButton.OnOut -= DeletePhotoButton_OnOut;

        PrincipalPhotoInteractiveItem.OnOver -= PrincipalPhotoInteractiveItem_OnOver;
        PrincipalPhotoInteractiveItem.OnOut -= PrincipalPhotoInteractiveItem_OnOut;

        BackButton.OnClick -= BackButton_OnClick;
        BackButton.OnOver -= BackButton_OnOver;
        BackButton.OnOut -= BackButton_OnOut;

        if (SnapShot) {
            CaptureAndSaveEventListener.onSuccess -= CaptureAndSaveEventListener_onSuccess;
            CaptureAndSaveEventListener.onError -= CaptureAndSaveEventListener_onError;
        }
    }

    /// <summary>
    /// Only yields until Resources.UnloadUnusedAssets completes.
    /// </summary>
    public IEnumerator SharePhoto(string path) {
        yield return Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// The save proceeds only if permission was already granted when this runs. When it has to be
    /// requested, the answer arrives later in the RequestPermissions callback while granted stays
    /// false here, so the user must click again after granting.
    /// </summary>
    public IEnumerator SavePhoto() {
        Debug.Log("[PHOTO] SavePhoto ...");
        bool granted = false;
        GvrPermissionsRequester permissionRequester = GvrPermissionsRequester.Instance;

        if (permissionRequester != null) {
            granted = permissionRequester.IsPermissionGranted(permissions[0]);
            if (!granted) {
                Debug.Log("[PHOTO] Permissions.RequestPermisions: Permission has NOT been previously granted.");
                if (permissionRequester.ShouldShowRational(permissions[0])) {
                    IController<MessageBoxManager>.Instance.ShowMessageBox("PERMISSION_RATIONAL", 6f, false);
                }
                Debug.Log("[PHOTO] RequestPermissions...");
                // Only on Daydream is the system request made; otherwise the denied message is
                // shown without asking.
                if (IController<GameController>.Instance.IsDaydream) {
                    RequestPermissions();
                } else {
                    IController<MessageBoxManager>.Instance.ShowMessageBox("PERMISSION_DENIED", 5f, false);
                }
            }
            else {
                Debug.Log("[PHOTO] Permissions.RequestPermisions: Permission HAS been previously granted.");
            }
        } else {
            Debug.Log("[PHOTO] Permission requester cannot be initialized.");
        }
        if (granted) {
            if (SnapShot) {
                SnapShot.gameObject.SetActive(true);
                yield return null;
                // The cast requires the principal photo's texture to be a Texture2D, which
                // LoadImages assigns.
                SnapShot.SaveTextureToGallery((Texture2D)PrincipalPhoto.texture, ImageType.PNG);
                yield return Resources.UnloadUnusedAssets();
            }
        }
    }

    /// <summary>
    /// Both branches break, so only the first status in the results decides which message appears.
    /// </summary>
    private void RequestPermissions() {
        GvrPermissionsRequester permissionRequester = GvrPermissionsRequester.Instance;
        if (permissionRequester != null) {
            permissionRequester.RequestPermissions(permissions, permissionResults => {
                foreach (GvrPermissionsRequester.PermissionStatus result in permissionResults) {
                    if (result.Granted) {
                        IController<MessageBoxManager>.Instance.ShowMessageBox("PERMISSION_GRANTED", 2f, false);
                        break;
                    } else {
                        IController<MessageBoxManager>.Instance.ShowMessageBox("PERMISSION_DENIED", 5f, false);
                        break;
                    }
                }
            });
        }
    }

    private void CaptureAndSaveEventListener_onSuccess(string msg) {
        IController<MessageBoxManager>.Instance.ShowMessageBox("SAVED_ON_GALLERY", 3f, false);
    }

    /// <summary>
    /// Unlike the success case, the raw error text is shown instead of a message key.
    /// </summary>
    private void CaptureAndSaveEventListener_onError(string err) {
        IController<MessageBoxManager>.Instance.ShowMessageBox("Error: " + err, 3f, false);
    }

    /// <summary>
    /// Clears old thumbnails and selection and hides the other scene elements.
    /// ShowOrHideAlbum(true) also turns on NoPhotosPanel, so each branch sets that panel
    /// afterwards; a missing thumbnail directory shows only the no-photos panel.
    /// </summary>
    public IEnumerator ShowPhotos() {
        DestroyAllPhotos();
        Photos = new List<Photo>();
        SelectedImageIndex = -1;
        ShowOrHideElements(false);
        ShowOrHideAlbum(true);
        AlbumPhotosTitle.SetActive(true);
        // Initialize
        if (Directory.Exists(PictureTaker.GetImagesSmallPath())) {
			NoPhotosPanel.SetActive(false);
            ConfigPhotoAlbum(0);
		}
		else {
			ShowOrHideAlbum(false);
			AlbumPhotosPanel.SetActive(true);
			NoPhotosPanel.SetActive(true);
		}
        yield return null;
	}
		
	private void ConfigPhotoAlbum(int page) {
		
		photosFilesName = Directory.GetFiles(PictureTaker.GetImagesBigPath());
            string[] smallFileNames = Directory.GetFiles(PictureTaker.GetImagesSmallPath());
        // If small and big have different amounts, delete the big files without a small copy
        if (photosFilesName.Length != smallFileNames.Length) {
            for(int j = 0; j < photosFilesName.Length; j++){
                if(!File.Exists(photosFilesName[j].Replace(PictureTaker.GetImagesBigPath(), PictureTaker.GetImagesSmallPath()))){
                    File.Delete(photosFilesName[j]);
                }
			}
			photosFilesName = Directory.GetFiles(PictureTaker.GetImagesBigPath());
		}

		// Verify if there is photos, if not, there is no way to show them...
		if (photosFilesName.Length > 0) {
            // The Pagination component is added and subscribed only once, so repeated calls reuse
            // it without stacking event handlers.
            pagination = GetComponent<Pagination>();
			if (pagination == null) {
                pagination = gameObject.AddComponent<Pagination>();
                pagination.OnElementReadyToShow += Pagination_OnElementReadyToShow;
            }
            pagination.Configure(NUMBER_OF_ITEMS_PER_PAGE, photosFilesName.Length, AlbumLeftButton.transform.parent.gameObject, AlbumRightButton.transform.parent.gameObject, page);
            pagination.NextPage(false, false);
        }
        else {
            // With no big images left, for example after deleting the last one, the album falls
            // back to the no-photos panel.
            ShowOrHideAlbum(false);
            AlbumPhotosPanel.SetActive(true);
            NoPhotosPanel.SetActive(true);
        }
	}

    /// <summary>
    /// Hides the album again but does not destroy thumbnails; ShowPhotos destroys them on the next
    /// open.
    /// </summary>
    public IEnumerator HidePhotos() {
        ShowOrHideAlbum(false);
        ShowOrHideElements(true);
        AlbumPhotosTitle.SetActive(false);
        yield return null;
    }

    public void ShowOrHideElements(bool show) {
        for (int i = 0; i < ElementsToHide.Length; i++) {
            ElementsToHide[i].SetActive(show);
        }
    }

    public void ShowOrHideAlbum(bool show) {
        NoPhotosPanel.SetActive(show);
        PrincipalPhoto.gameObject.SetActive(show);
        AlbumPhotosPanel.SetActive(show);
        AlbumLeftButton.transform.parent.gameObject.SetActive(show);
        AlbumRightButton.transform.parent.gameObject.SetActive(show);

        AlbumPhotosOthers.SetActive(show);
    }

	private IEnumerator LoadImages(string imageName, RawImage image, bool isBig = false, int index = -1) {
        Debug.Log("Reading picture from: " + imageName);
        using (WWW www = new WWW("file://" + imageName)) {
			while (!www.isDone) {
				yield return null;
			}
			if (www.error != null) {
                Debug.Log("www.error: " + www.error);
            }
			else {
    			Texture2D imageFile;
				TextureFormat format = TextureFormat.ETC2_RGB;
				if (isBig) {
					imageFile = new Texture2D(1920, 1080, format, false);
				} else {
					imageFile = new Texture2D(150, 150, format, false);
				}
				www.LoadImageIntoTexture(imageFile);
				// Compress(false) uses the faster, lower-quality compression to cut the memory
				// each loaded photo holds.
				imageFile.Compress(false);
    			image.texture = imageFile;
			}
        }
        // Runs after each load so textures that are no longer referenced can be released.
        Resources.UnloadUnusedAssets();
	}

    /// <summary>
    /// Indices at or past the file count are ignored; with 7 files, an index of 7 returns without
    /// creating anything.
    /// </summary>
    private void Pagination_OnElementReadyToShow(int i) {
		if (i >= photosFilesName.Length) {
			return;
		}
        GameObject photoPrefab = Instantiate(PrefabPatterPhoto);
        Photo photo = photoPrefab.GetComponent<Photo>();
        photo.ID = i;
        photo.Path = photosFilesName[i];
        photoPrefab.transform.parent = PhotosParent.transform;
        photoPrefab.transform.localPosition = Vector3.zero;
        photoPrefab.transform.localScale = new Vector3(1, 1, 1);
		Photos.Add(photo);
		// Thumbnails load the small copy; only the principal photo loads the big file.
		StartCoroutine(LoadImages(photosFilesName[i].Replace(PictureTaker.GetImagesBigPath(), PictureTaker.GetImagesSmallPath()), photo.Image, false, i));
		// When nothing is selected, selects index 0, loads that big image into the principal photo
		// and highlights this thumbnail's mask.
		if (SelectedImageIndex == -1) {
			SelectedImageIndex = 0;
			ChangePrincipalPhoto();
            photo.Mask.enabled = true;
		}
    }

	/// <summary>
	/// Destroys the thumbnail objects and starts a new list but leaves SelectedImageIndex as it is.
	/// </summary>
	public void DestroyAllPhotos() {
		if (Photos == null) {
			Photos = new List<Photo>();
		}
		for (int i = 0; i < Photos.Count; i++) {
			Destroy(Photos[i].gameObject);
		}
		Photos = new List<Photo>();
	}


	/// <summary>
	/// Needs photosFilesName to be filled and SelectedImageIndex to be in range; it loads the big
	/// version of that photo.
	/// </summary>
	public void ChangePrincipalPhoto() {
		StartCoroutine(LoadImages(photosFilesName[SelectedImageIndex], PrincipalPhoto, true, SelectedImageIndex));
	}

	public void AlbumRightButton_OnOut() {
        AlbumRightButtonAnimator.SetTrigger("Out");
	}

	public void AlbumRightButton_OnOver() {
        // The hovered button's world position is passed to the scenario chooser, as in every
        // OnOver handler here.
        scenarioChooser.HandleOver(AlbumRightButtonAnimator.gameObject.transform.position);
        AlbumRightButtonAnimator.SetTrigger("Over");
	}

	/// <summary>
	/// Thumbnails are cleared first so the page's element callbacks refill Photos.
	/// SelectedImageIndex is kept, so the principal photo stays and no thumbnail is auto-selected.
	/// </summary>
	public void AlbumRightButton_OnClick() {
        DestroyAllPhotos();
        pagination.NextPage(true, true);
    }

	public void AlbumLeftButton_OnOut() {
        AlbumLeftButtonAnimator.SetTrigger("Out");
	}

	public void AlbumLeftButton_OnOver() {
        scenarioChooser.HandleOver(AlbumLeftButtonAnimator.gameObject.transform.position);
        AlbumLeftButtonAnimator.SetTrigger("Over");
	}

	public void AlbumLeftButton_OnClick() {
        DestroyAllPhotos();
        pagination.NextPage(false, true);
    }

    public void AlbumPhotos_OnOut() {
        AlbumPhotoAnimator.SetTrigger("Out");
    }

    public void AlbumPhotos_OnOver() {
        scenarioChooser.HandleOver(AlbumPhotoAnimator.gameObject.transform.position);
        AlbumPhotoAnimator.SetTrigger("Over");
    }

    /// <summary>
    /// Opens the album only from the MENU state, resetting the button's hover animation before
    /// switching state.
    /// </summary>
    public void AlbumPhotos_OnClick() {
        if (IController<GameController>.Instance.StateMachine.GetCurrentState().State == GameStateEnum.MENU) {
            AlbumPhotos_OnOut();
            IController<GameController>.Instance.ChangeState(GameStateEnum.PHOTO_ALBUM);
        }
    }

	private void FacebookShareButtonInteractiveItem_OnOut() {
	}

	private void FacebookShareButtonInteractiveItem_OnOver() {
	}

    private void FacebookShareButtonInteractiveItem_OnClick() {
    }

	/// <summary>
	/// Clearing the flag lets a pending principal-photo OnOut routine hide the overlay.
	/// </summary>
	private void GallerySaveButtonInteractiveItem_OnOut() {
		isOverGallery = false;
        GallerySaveButtonAnimator.SetTrigger("Out");
	}

    private void GallerySaveButtonInteractiveItem_OnOver() {
		isOverGallery = true;
        scenarioChooser.HandleOver(GallerySaveButtonAnimator.gameObject.transform.position);
        GallerySaveButtonAnimator.SetTrigger("Over");
	}

    private void GallerySaveButtonInteractiveItem_OnClick() {
        StartCoroutine(SavePhoto());
    }

    /// <summary>
    /// A principal-photo OnOut fired while the gaze moves onto a button is delayed a frame, so the
    /// button's OnOver can set its flag first and keep the overlay open.
    /// </summary>
    private void PrincipalPhotoInteractiveItem_OnOut() {
		StartCoroutine(PrincipalPhotoInteractiveItem_OnOutRoutine());
	}
	private IEnumerator PrincipalPhotoInteractiveItem_OnOutRoutine() {
		yield return null;
		if (!isOverGallery && !isOverFacebook) {
            isOverPrincipalImage = false;
            PrincipalPhotoAnimatorController.SetTrigger("FadeIn");
			if (GallerySaveButtonInteractiveItem != null) {
				GallerySaveButtonInteractiveItem.gameObject.SetActive(false);
			}
		}
	}

    /// <summary>
    /// The guard stops a repeated OnOver from retriggering the FadeOut animation.
    /// </summary>
    private void PrincipalPhotoInteractiveItem_OnOver() {
		if (isOverPrincipalImage) {
			return;
		}
		isOverPrincipalImage = true;
        PrincipalPhotoAnimatorController.SetTrigger("FadeOut");
        if (GallerySaveButtonInteractiveItem != null) {
		    GallerySaveButtonInteractiveItem.gameObject.SetActive(true);
        }
	}

	public void DeletePhotoButton_OnOut() {
		isOverFacebook = false;
        DeletePhotoAnimator.SetTrigger("Out");
	}

    public void DeletePhotoButton_OnOver() {
		isOverFacebook = true;
        scenarioChooser.HandleOver(DeletePhotoAnimator.gameObject.transform.position);
        DeletePhotoAnimator.SetTrigger("Over");
	}
		
	public void DeletePhotoButton_OnClick() {
        DeletePhoto();
    }

    public void BackButton_OnOut() {
        BackButtonAnimator.SetTrigger("Out");
    }

    public void BackButton_OnOver() {
        BackButtonAnimator.SetTrigger("Over");
        scenarioChooser.HandleOver(BackButtonAnimator.gameObject.transform.position);
    }

    public void BackButton_OnClick() {
        IController<GameController>.Instance.ChangeState(GameStateEnum.MENU);
    }

    /// <summary>
    /// Deletes both copies, steps the selection back one unless it is 0, and rebuilds the page
    /// holding it. Example: 12 photos, deleting index 5 gives selection 4, page 4/5 = 0, slot 4%5 =
    /// 4. Since the selection is not -1, the thumbnail callback will not auto-select.
    /// </summary>
    private void DeletePhoto() {
        File.Delete(photosFilesName[SelectedImageIndex]);
        File.Delete(photosFilesName[SelectedImageIndex].Replace(PictureTaker.GetImagesBigPath(), PictureTaker.GetImagesSmallPath()));
        DestroyAllPhotos();
        if (SelectedImageIndex > 0) {
            SelectedImageIndex--;
        }
        ConfigPhotoAlbum(SelectedImageIndex / NUMBER_OF_ITEMS_PER_PAGE);
        if (photosFilesName.Length > 0) {
            ChangePrincipalPhoto();
            // Relies on ConfigPhotoAlbum having filled Photos for the page during the call, so the
            // slot index exists.
            Photos[SelectedImageIndex % NUMBER_OF_ITEMS_PER_PAGE].Mask.enabled = true;
        }
    }

}
