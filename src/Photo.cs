/*
 * Handles gaze and click on one album photo. Its mask shows while the photo is hovered or
 * selected. Clicking selects it in PhotoAlbumManager and clears the other photos' masks, or
 * deselects it if it is already selected.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class Photo : MonoBehaviour
{
    public int ID;
    public VRInteractiveItem VRInteractiveItem;
    public RectMask2D Mask;
    public RawImage Image;
    public string Path;
    ScenarioChooser scenarioChooser;

    void Start()
    {
        scenarioChooser = UnityEngine.Object.FindObjectOfType<ScenarioChooser>();
        // Handlers are subscribed in Start, so VRInteractiveItem must be set before the object
        // starts.
        this.VRInteractiveItem.OnClick += VRInteractiveItem_OnClick;
        this.VRInteractiveItem.OnOver += VRInteractiveItem_OnOver;
        this.VRInteractiveItem.OnOut += VRInteractiveItem_OnOut;
    }

    private void VRInteractiveItem_OnOut()
    {
        // The selected photo keeps its mask when the gaze leaves.
        if (IController<PhotoAlbumManager>.Instance.SelectedImageIndex != ID)
        {
            this.Mask.enabled = false;
        }
    }

    private void VRInteractiveItem_OnOver()
    {
        this.Mask.enabled = true;
        this.scenarioChooser.HandleOver(this.gameObject.transform.position);
    }

    private void VRInteractiveItem_OnClick()
    {
        if (IController<PhotoAlbumManager>.Instance.SelectedImageIndex == ID)
        {
            // Deselecting leaves the mask on until the gaze moves out. OnOut then turns it off,
            // because the index no longer matches.
            IController<PhotoAlbumManager>.Instance.SelectedImageIndex = -1;
        }
        else
        {
            for (int i = 0; i < IController<PhotoAlbumManager>.Instance.Photos.Count; i++)
            {
                IController<PhotoAlbumManager>.Instance.Photos[i].GetComponent<Photo>().Mask.enabled = false;
            }

            IController<PhotoAlbumManager>.Instance.SelectedImageIndex = ID;
            this.Mask.enabled = true;
            IController<PhotoAlbumManager>.Instance.ChangePrincipalPhoto();
        }
    }
}
