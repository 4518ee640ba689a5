/*
 * Shows the photo album on entry and hides it on exit, running the menu's UI update while open.
 */
using System.Collections;
using UnityEngine;

public class PhotoAlbumState : GameState {
    void Awake() {
        State = GameStateEnum.PHOTO_ALBUM;
    }

    public override IEnumerator Enter(GameStateEnum OldState) {
        yield return StartCoroutine(IController<PhotoAlbumManager>.Instance.ShowPhotos());
        // Listeners are added only after the photos are shown and removed before the fade out and
        // hide, so input is handled only while the album is fully open.
        IController<PhotoAlbumManager>.Instance.AddListeners();
        yield return ScreenFade.Instance.FadeIn(1.0f);
    }

    public override IEnumerator Exit(GameStateEnum NewState) {
        IController<PhotoAlbumManager>.Instance.RemoveListeners();
        IController<MessageBoxManager>.Instance.HideMessageBox(true);
        yield return ScreenFade.Instance.FadeOut(1.0f);
        yield return StartCoroutine(IController<PhotoAlbumManager>.Instance.HidePhotos());
    }

    public override void UpdateState() {
        IController<GameController>.Instance.UIManager.UpdateMenu();
    }
}
