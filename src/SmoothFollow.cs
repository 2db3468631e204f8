/*
 * Moves this camera rig to an offset around target, turned by userRotationY about target's up
 * axis, and pulls it in front of walls found by a linecast on mask. It also drives a speed-effect
 * particle system from PlaneController.throttle once a current plane exists. All work runs in
 * FixedUpdate, and Instance holds the last instance woken.
 */
using UnityEngine;

public class SmoothFollow : MonoBehaviour
{
	public static SmoothFollow Instance;
	public Transform target;
	public float positionSpeed = 1;
	public float rotationSpeed = 1;
	public LayerMask mask;
	public Vector3 offset, lookOffset = Vector3.zero;
	public float userRotationY = 0;
	float correctionOffsetY, correctionOffsetZ;
	public bool lockedView = true;
	public ParticleSystem particles;
	Vector3 lastDirection = Vector3.zero;
	Transform playerTransform;

	void Awake(){
		Instance = this;
	}

	void FixedUpdate ()
	{
		if(target != null){
			Vector3 pointToLook = target.right * lookOffset.x + target.up * lookOffset.y;
			// offset.z is a distance behind the target, so a positive value places the rig along
			// -target.forward.
			Vector3 wantedPosition = offset.x * target.right + offset.y * target.up - offset.z * target.forward;
			Vector3 userWantedPosition = target.position + Quaternion.AngleAxis(userRotationY, target.up) * wantedPosition;

			//do raycast
			RaycastHit hit;
			if(Physics.Linecast(target.position, userWantedPosition, out hit, mask)){
				float normal = Vector3.Dot(hit.normal, target.forward);
				float vertical = Vector3.Dot(target.forward, Vector3.up);
				// When the blocking surface faces the target and the target climbs (forward's up
				// component above 0.2), the rig is lifted by 5 times that component instead of
				// snapping to the hit point.
				if(normal >= 0.2f && vertical > 0.2f){
					correctionOffsetY = 5 * vertical;
					correctionOffsetZ = offset.z * vertical;
				}else{
					correctionOffsetY = correctionOffsetZ = 0;
					// Snaps just off the surface, and the Lerp below then starts from this point.
					transform.position = hit.point + hit.normal * 0.1f;
				}
			}else{
				correctionOffsetY = correctionOffsetZ = 0;
			}
			if(positionSpeed > 0)
				transform.position = Vector3.Lerp(transform.position, userWantedPosition + target.up * correctionOffsetY + target.forward * correctionOffsetZ, Time.deltaTime * positionSpeed);
			else
				transform.position = userWantedPosition + target.up + target.forward;
			
			if(rotationSpeed > 0){
				transform.rotation = Quaternion.Slerp(transform.rotation, target.rotation, Time.deltaTime * rotationSpeed);
			}
			// Rotation ends equal to target.rotation each step, whatever rotationSpeed is.
			transform.rotation = target.rotation;
		}
		if(particles != null){
			if(playerTransform == null){
				if(PlaneController.current != null){
					playerTransform = PlaneController.current.transform;
				}
			}else{
				// Throttle 0 gives no emission and faint particles, while throttle 1 gives 200 per
				// second and near-opaque particles.
				particles.emissionRate = Mathf.Lerp(0, 200, PlaneController.throttle);
				particles.startColor = Color.Lerp(new Color(1,1,1,0.2f), new Color(1,1,1,.9f), PlaneController.throttle);
				// Each particle's velocity is rewritten to stream backward along the plane's
				// forward, for example 175 units per second at half throttle.
				ParticleSystem.Particle[] particleArray = new ParticleSystem.Particle[particles.particleCount];
				particles.GetParticles(particleArray);
				for(int i = 0; i<particleArray.Length; i++){
					particleArray[i].velocity = -playerTransform.forward * 350 * PlaneController.throttle;
				}
				particles.SetParticles(particleArray, particleArray.Length);
			}
		}
	}
	
}
