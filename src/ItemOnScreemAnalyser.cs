/// <summary>
/// Reports whether a world position lies inside a camera's viewport, inset by a margin on every
/// edge. A null camera falls back to Camera.main, then to the player's main camera. A positive z
/// keeps points behind the camera out, and with a margin of 0.1 only viewport x and y strictly
/// between 0.1 and 0.9 count.
/// </summary>
public static class ItemOnScreemAnalyser 
{
    public static bool IsItemOnScreen(UnityEngine.Camera camera, UnityEngine.Vector3 itemPosition, float margin = 0f) {
        if (camera == null) {
            camera = UnityEngine.Camera.main;
            if (camera == null) {
				camera	= IController <PlayerStarter>.Instance.Player.MainCamera;
            }
        }
        UnityEngine.Vector3 viewOnScreem    = camera.WorldToViewportPoint(itemPosition);
        bool itemIsOnScreem                 = viewOnScreem.z > 0 && viewOnScreem.x > margin && viewOnScreem.x < 1 - margin && viewOnScreem.y > margin && viewOnScreem.y < 1 - margin;
        return itemIsOnScreem;
    }
}
