/*
 * Copies one camera's settings onto another, going through ScreenFade's stored backups when a
 * ScreenFade exists. It then strips the opposite eye's layer from the target's culling mask.
 */
using UnityEngine;

public static class CameraUtils
{
	public static void Copy(Camera from, Camera to)
	{
		Debug.Log("CameraUtils Coping from: " + from.name + " to: " + to.name);

		// With ScreenFade present, the clear flags, background colour and culling mask are read
		// from its backup of the source. They go into the target's backup if it has one, and
		// otherwise straight onto the target camera.
		if (ScreenFade.Instance) {
			if (ScreenFade.Instance.HasBackup(to)) {
				ScreenFade.Instance.SetBackupClearFlags(to, ScreenFade.Instance.GetBackupClearFlags(from));
				ScreenFade.Instance.SetBackupColor(to, ScreenFade.Instance.GetBackupColor(from));
				ScreenFade.Instance.SetBackupCullingMask(to, ScreenFade.Instance.GetBackupCullingMask(from));
			}
			else {
				to.clearFlags = ScreenFade.Instance.GetBackupClearFlags(from);
				to.backgroundColor = ScreenFade.Instance.GetBackupColor(from);
				to.cullingMask = ScreenFade.Instance.GetBackupCullingMask(from);
			}
		}
		else {
			to.clearFlags = from.clearFlags;
			to.backgroundColor = from.backgroundColor;
			to.cullingMask = from.cullingMask;
		}

		to.nearClipPlane = from.nearClipPlane;
		to.farClipPlane = from.farClipPlane;
		to.depth = from.depth;
		to.renderingPath = from.renderingPath;
		to.useOcclusionCulling = from.useOcclusionCulling;
		to.allowHDR = from.allowHDR;
		to.allowMSAA = from.allowMSAA;
		to.allowDynamicResolution = from.allowDynamicResolution;


		// Example: a target on the LeftEye layer keeps every bit of its mask except RightEye, so
		// neither eye camera draws the other eye's layer. A target on neither layer is left as
		// copied.
		int maskNotLeftEye = ~LayerMask.GetMask("LeftEye");
		int maskNotRightEye = ~LayerMask.GetMask("RightEye");

		if (to.gameObject.layer == LayerMask.NameToLayer("LeftEye")) {
			if (ScreenFade.Instance) {
				ScreenFade.Instance.SetBackupCullingMask(to, ScreenFade.Instance.GetBackupCullingMask(to) & maskNotRightEye);
			}
			else {
				to.cullingMask = to.cullingMask & maskNotRightEye;
			}
		}

		if (to.gameObject.layer == LayerMask.NameToLayer("RightEye")) {
			if (ScreenFade.Instance) {
				ScreenFade.Instance.SetBackupCullingMask(to, ScreenFade.Instance.GetBackupCullingMask(to) & maskNotLeftEye);
			}
			else {
				to.cullingMask = to.cullingMask & maskNotLeftEye;
			}
		}
	}
}
