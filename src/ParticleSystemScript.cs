/*
 * Drives a ParticleSystem by hand inside the rectangle given by margins. Start creates a fixed set
 * of particles; each frame, UpdateParticleSystem reads them back, simulates the active ones and
 * writes them to the system again. Each particle has its own timer in particlesTime. A particle is
 * active while its timer lies between 0 and particleLifeTime, is reset every frame while the timer
 * is negative, and respawns with a fresh negative delay once past the lifetime. ApplyForcesPoint
 * and ChangeScale use the same arrays and touch only active particles.
 */
using UnityEngine;

public class ParticleSystemScript : MonoBehaviour {

	public enum KindSystem : int {SuccessParticles = 0, FailParticles = 1};
	public KindSystem kindSystem;
	public float particleLifeTime;
	public int numberParticles;
	public float initialParticleTime;
	public float maxSize;
	public float baseSize;
	public float maxVel;
	public float baseVel;
	public Color[] maxColor;
	public Color baseColor;
	public float baseRot;
	public float maxRot;
	public AnimationCurve animSizeLifeTime;
	public AnimationCurve animVel;
	public float attractorFactor;
	public float decreaseVelFactor;
	/// <summary>
	/// Bounds read by index: x is minimum x, y is maximum x, z is minimum y, w is maximum y.
	/// </summary>
	public Vector4 margins;

	ParticleSystem.Particle[] particles;
	float[] particlesTime;

	// Use this for initialization
	void Start () {
		particles = new ParticleSystem.Particle[numberParticles];
		particlesTime = new float[numberParticles];

		// Caps the system at the same count as the arrays passed to GetParticles and SetParticles.
		GetComponent<ParticleSystem>().maxParticles = numberParticles;

		
		for(int i = 0; i < particles.Length; i++) {
			ResetParticle(i);
			// The timer starts in [-initialParticleTime, 0], which staggers first appearances. For
			// example, initialParticleTime 2 and Random.value 0.25 give -1.5, so the particle
			// waits 1.5 seconds.
			particlesTime[i] = -initialParticleTime + Random.value*initialParticleTime;
		}
		
		GetComponent<ParticleSystem>().SetParticles(particles, particles.Length);
		
	}
	
	// Update is called once per frame
	void Update () {
		UpdateParticleSystem(Time.deltaTime);
	}
	
	void UpdateRot(int i, float dt) {
		// Spin rate moves from baseRot toward maxRot with speed as a fraction of maxVel;
		// Mathf.Lerp clamps that fraction to 0..1.
		particles[i].rotation += Mathf.Lerp(baseRot, maxRot, particles[i].velocity.magnitude/maxVel)*dt;
	}

	void UpdateVel(int i, float dt) {
		// Speed is damped by decreaseVelFactor but never drops below baseVel, and direction is
		// kept. Any axis outside margins then has its velocity reflected and its position clamped
		// onto that edge.
		particles[i].velocity *= decreaseVelFactor;
		particles[i].velocity = Mathf.Max(baseVel, particles[i].velocity.magnitude)*particles[i].velocity.normalized;
		if(particles[i].position.x < margins[0]) {
			Vector3 vel = particles[i].velocity;
			vel.x *= -1;
			particles[i].velocity = vel;
			Vector3 pos = particles[i].position;
			pos.x = margins[0];
			particles[i].position = pos;
		}
		else if(particles[i].position.x > margins[1]) {
			Vector3 vel = particles[i].velocity;
			vel.x *= -1;
			particles[i].velocity = vel;
			Vector3 pos = particles[i].position;
			pos.x = margins[1];
			particles[i].position = pos;
		}
		if(particles[i].position.y < margins[2]) {
			Vector3 vel = particles[i].velocity;
			vel.y *= -1;
			particles[i].velocity = vel;
			Vector3 pos = particles[i].position;
			pos.y = margins[2];
			particles[i].position = pos;
		}
		else if(particles[i].position.y > margins[3]) {
			Vector3 vel = particles[i].velocity;
			vel.y *= -1;
			particles[i].velocity = vel;
			Vector3 pos = particles[i].position;
			pos.y = margins[3];
			particles[i].position = pos;
		}
	}
	
	void UpdatePos(int i, float dt) {
		Vector3 pos = particles[i].position;
		pos += dt*particles[i].velocity;
		// Keeps particles on the z = 0 plane, even though the random spawn velocity can have a z
		// part.
		pos.z = 0;
		particles[i].position = pos;
	}

	void UpdateSize(int i, float dt) {
		// Success particles grow with speed (shaped by animVel) and are scaled over their life by
		// animSizeLifeTime. Other particles ease back toward baseSize.
		if(kindSystem == KindSystem.SuccessParticles)
			particles[i].size = Mathf.Lerp(baseSize, maxSize, animVel.Evaluate(particles[i].velocity.magnitude/maxVel)) * animSizeLifeTime.Evaluate(particlesTime[i]/particleLifeTime);
		else 
			particles[i].size = Mathf.Lerp(particles[i].size, baseSize, 1.0f*Time.deltaTime);
	}
	
	
	void ResetParticle(int i) {
		// Spawns at a random point inside margins, transparent, moving at up to baseVel. Rotation
		// is a whole degree from 1 to 359, because the int overload of Random.Range is used.
		particles[i].position = new Vector3(Random.Range(margins[0], margins[1]),Random.Range(margins[2], margins[3]), 0);
		particles[i].velocity = Random.insideUnitSphere;
		particles[i].velocity *= baseVel;
		particles[i].color = new Color(0,0,0,0);
		particles[i].size = baseSize;
		particles[i].rotation = Random.Range(1, 360);
	}
	
	
	void UpdateColor(int i, float dt) {
		// maxColor needs at least one entry; particles cycle through it by index.
		if(kindSystem == KindSystem.SuccessParticles)
			particles[i].color = Color.Lerp(baseColor, maxColor[i%maxColor.Length], animVel.Evaluate(particles[i].velocity.magnitude/maxVel));
		else 
			particles[i].color = Color.Lerp(particles[i].color, baseColor, 0.5f*Time.deltaTime);
	}
	
	public void UpdateParticleSystem(float dt) {
		GetComponent<ParticleSystem>().GetParticles(particles);
		for (int i =0; i < numberParticles; i++) {
			// Rotation runs before velocity, so it uses the previous frame's speed. Position then
			// moves with the damped, bounced velocity.
			if(particlesTime[i] >= 0 && particlesTime[i] <= particleLifeTime) {
				UpdateRot(i, dt);
				UpdateVel(i, dt);
				UpdatePos(i, dt);
				UpdateSize(i, dt);
				UpdateColor(i, dt);
			}
			else {
				// A waiting particle is reset every frame, so it stays in spawn state until its
				// timer reaches 0. An expired particle also gets a new delay.
				if(particlesTime[i] < 0) {
					ResetParticle(i);
				}
				else {
					ResetParticle(i);
					particlesTime[i] = -initialParticleTime + Random.value*initialParticleTime;
				}
			}
			particlesTime[i] += dt;
		}
		GetComponent<ParticleSystem>().SetParticles(particles, numberParticles);
	}
	
	/// <summary>
	/// Pushes active particles away from v in the xy plane, or pulls them if attractorFactor is
	/// negative. Strength is attractorFactor / (distance² + 0.1): at distance 1 that is
	/// attractorFactor / 1.1 per second. The 0.1 keeps the divisor above zero.
	/// </summary>
	public void ApplyForcesPoint(Vector3 v, float dt) {
		GetComponent<ParticleSystem>().GetParticles(particles);
		for (int i =0; i < numberParticles; i++) {
			if(particlesTime[i] >= 0 && particlesTime[i] <= particleLifeTime) {
				Vector3 dir = new Vector3(particles[i].position.x,particles[i].position.y,0) - new Vector3(v.x,v.y, 0);
				dir = attractorFactor*dir.normalized/(dir.sqrMagnitude + 0.1f);
				particles[i].velocity += dir*dt;
			}
		}
		GetComponent<ParticleSystem>().SetParticles(particles, numberParticles);
	}
	
	
	/// <summary>
	/// Sets each active particle to size 3 and its maxColor entry. On the next update, success
	/// particles have both recomputed and other particles ease back toward base values.
	/// </summary>
	public void ChangeScale() {
		GetComponent<ParticleSystem>().GetParticles(particles);
		for (int i =0; i < numberParticles; i++) {
			if(particlesTime[i] >= 0 && particlesTime[i] <= particleLifeTime) {
				particles[i].size = 3;
				particles[i].color = maxColor[i%maxColor.Length];
			}
		}
		GetComponent<ParticleSystem>().SetParticles(particles, numberParticles);
		
	}
	
}
