/*
 * Each frame, projects the target into viewport space relative to the screen centre and rotates
 * this object about Z to point at it. The marker is shown only while the target lies farther from
 * centre than the show distance, and isHit reports a hit within the hit distance.
 */
using UnityEngine;
public class Aim : MonoBehaviour
{
	public Transform target;
	public GameObject marker;
	public Camera camera;
	
	public float normalisedShwoDistance = 0.2f;
	public float normaliseHitDistance = 0.1f;
	
	private Transform mTrans;
	private Renderer mRender;
	private Vector2 targetPos;
	private Vector3 mRot = Vector3.zero;
	private Vector2 orginPos = new Vector2(0.5f, 0.5f);
	private Vector2 zeroAnglePos = new Vector2(0.5f, 0);
 	private bool isMarkerVisible = true;			
			
	void Start(){
		mTrans = transform;
		mRender = marker.renderer;
	}
	
	void Update(){
		
		targetPos = (Vector2)camera.WorldToViewportPoint(target.position) - orginPos;
		// Vector2.Angle is unsigned (0 to 180), so offsets below centre are mirrored: an offset of
		// (0, -0.3) gives 90, which becomes 270.
		mRot.z = Vector2.Angle ( zeroAnglePos, targetPos );
			
		if(targetPos.y < 0 ){
			mRot.z = 360 - mRot.z;
		}
			
		mTrans.rotation = Quaternion.Euler(mRot);
		
		renderMarker (targetPos.magnitude > normalisedShwoDistance);
	}	
	
	private void renderMarker(bool isVisible){
		if(isMarkerVisible != isVisible){
			mRender.enabled = isMarkerVisible = isVisible;
		}
	}
	
	public bool isHit(){
		return targetPos.magnitude < normaliseHitDistance;
	}
	
	public void OnGUI(){
		GUILayout.Label("Target Distance: " + targetPos.magnitude);
		
	}
}
