/*
 * Aims and fires a plane's gun. Update puts the crosshair on the first crosshairMask surface ahead
 * of firePoint. It then casts a camera ray through the crosshair's screen point and tints the
 * crosshair red over a live enemy. While Inputs.fire is set, it plays fire audio and calls Fire at
 * most once per shootInterval. Fire emits a scattered tracer and damages the Health on the ray's
 * hit object or its root.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShootingModule : PlaneModule {
	public LayerMask crosshairMask, enemyMask;
	public Transform firePoint, crosshair;
	public ParticleSystem effect;
	public float crosshairDistance = 50;
	public float shootInterval = 0.1f, disperse = 1;
	public int damage = 10;
	Renderer crosshairRend;
	float shootTimer;
	AudioSource fireAudio;

	void Fire(){
		// Spread offsets lie between -disperse and disperse along firePoint's right and up axes.
		Vector3 vel = firePoint.forward + (firePoint.right * Random.Range(-disperse, disperse)) + (firePoint.up * Random.Range(-disperse, disperse));
		effect.Emit(firePoint.position, vel * 300, effect.startSize, effect.startLifetime, Color.white);
		RaycastHit hit; 
		Vector3 pointOnScreen = GameCamera.main.WorldToScreenPoint(crosshair.position);
		Ray ray = GameCamera.main.ScreenPointToRay(pointOnScreen);
		// Hits come from the crosshair's screen ray, not the tracer spread, and reach up to 40
		// times crosshairDistance.
		if(Physics.Raycast(ray, out hit, crosshairDistance * 40f, enemyMask)){
			Health health = hit.transform.GetComponent<Health>();
			if(health == null){
				health = hit.transform.root.GetComponent<Health>();
			}
			if(health != null){
				health.Damage(damage, "shoot");
			}
		}
	}

	public override void Die(){
		// Clears the shared fire input so firing stops when the plane dies.
		Inputs.fire = false;
	}

	void Start(){
		Init();
		crosshairRend = crosshair.GetComponent<Renderer>();
		HUD.Instance.SetShootingControls(true);
		fireAudio = crosshair.GetComponent<AudioSource>();
	}
	void Update(){
		RaycastHit hit;
		if(Physics.Raycast(firePoint.position, firePoint.forward, out hit, crosshairDistance, crosshairMask)){
			// Kept 2 units short of the surface, toward the plane.
			crosshair.position = hit.point - (firePoint.forward * 2);
		}else{
			crosshair.position = firePoint.position + (firePoint.forward * crosshairDistance);
		}

		// Without a camera, only the crosshair moves; there is no tint and no firing.
		if(GameCamera.main == null) return;
		Vector3 pointOnScreen = GameCamera.main.WorldToScreenPoint(crosshair.position);
		Ray ray = GameCamera.main.ScreenPointToRay(pointOnScreen);
		if(Physics.Raycast(ray, out hit, crosshairDistance * 40, enemyMask)){
			Health health = hit.transform.GetComponent<Health>();
			Checkpoint check = hit.transform.GetComponent<Checkpoint>();
			// Red only for a live, shootable target that is the current checkpoint or no checkpoint.
			if(health != null && health.current > health.min && health.shootable && (check == null || check.isCurrent)){
				crosshairRend.material.SetColor("_TintColor", Color.red);
			}else{
				crosshairRend.material.SetColor("_TintColor", Color.white);
			}
		}else{
			crosshairRend.material.SetColor("_TintColor", Color.white);
		}
		if(Inputs.fire){
			if(!fireAudio.isPlaying){
				fireAudio.Play();
			}
			// shootTimer holds the earliest time the next shot may fire.
			if(shootTimer < Time.time){
				shootTimer = Time.time + shootInterval;
				Fire();
			}
		}else{
			fireAudio.Pause();
		}
	}
}
