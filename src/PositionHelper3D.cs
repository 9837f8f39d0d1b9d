#if NETFX_CORE
#endif
using UnityEngine;

public static class PositionHelper3D
{
	public static void FitToResolution3D(Camera camera, GameObject obj, float relativeSize, GameObject[] corners, Vector2 screenPosition)
	{
		Vector3 startPoint = camera.WorldToScreenPoint(0.5f * (corners[0].transform.position + corners[3].transform.position));
		Vector3 endPoint = camera.WorldToScreenPoint(0.5f * (corners[1].transform.position + corners[2].transform.position));
		
		Vector3 oldPosition = 0.25f * (corners[0].transform.position + corners[1].transform.position + corners[2].transform.position + corners[3].transform.position);
		float relativeDepth = (camera.transform.position - oldPosition).magnitude;
		
		float onScreenSize = (endPoint.x - startPoint.x)/Screen.width;
		float factor = relativeSize/onScreenSize;
		float newRelativeDepth = relativeDepth/factor;
		
		Vector3 translationX = (newRelativeDepth - relativeDepth)*(oldPosition - camera.transform.position).normalized;
		obj.transform.position += translationX;
		
		// center object in screen
		Vector3 movedPosition = 0.25f * (corners[0].transform.position + corners[1].transform.position + corners[2].transform.position + corners[3].transform.position);
		Vector3 newPosition = camera.transform.position + newRelativeDepth*camera.transform.forward
									+ (screenPosition.y-0.5f)*2f*Mathf.Tan(0.5f*Mathf.Deg2Rad*camera.fov)*newRelativeDepth*camera.transform.up
									+ (screenPosition.x-0.5f)*camera.aspect*2f*Mathf.Tan(0.5f*Mathf.Deg2Rad*camera.fov)*newRelativeDepth*camera.transform.right;
		
		Vector3 translationY = newPosition - movedPosition;
		obj.transform.position += translationY;
	}
}
