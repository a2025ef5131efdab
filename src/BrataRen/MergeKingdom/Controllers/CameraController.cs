/*
 * Eases the camera toward a look-at point in every LateUpdate while keeping its own z. Start
 * records the starting position and forward vector. Stop clears the target, so the camera stays
 * where it is.
 */
using UnityEngine;

namespace BrataRen.MergeKingdom.Controllers
{
	public class CameraController : MonoBehaviour 
	{
		public float lerpAmount;

		private Vector3? lookAt = null;

		public Vector3 LookAtPosition
		{
			// With no target set, reading returns the current position, so "LookAtPosition +=
			// delta" starts from where the camera is.
			get { return lookAt.HasValue ? lookAt.Value : this.transform.position; }
			set { lookAt = value; }
		}
		
		// Use this for initialization
		void Start () 
		{
			cameraStartPos = transform.position;
			cameraStartForward = transform.forward;
		}
		
		void LateUpdate () 
		{
			UpdateCameraPosition();
		}

		public void Stop()
		{
			lookAt = null;
		}
		
		private void UpdateCameraPosition()
		{
			if(lookAt.HasValue)
			{
				var lookAtVal = lookAt.Value;
				lookAtVal.z = this.transform.position.z;
				// Each frame closes deltaTime * lerpAmount of the remaining gap. For example,
				// lerpAmount 5 at 60 fps moves about 8% of the way per frame.
				this.transform.position = Vector3.Lerp(this.transform.position, lookAtVal, Time.deltaTime * lerpAmount);
			}
		}
		
		public Vector3 cameraStartPos;
		public Vector3 cameraStartForward;
	}
}
