/*
 * Restarts and stops a group of particle systems, legacy particle emitters, animations, sprite
 * animations and trail renderers found under this object. A second sibling group under
 * emitterSiblingObj is wound down after each start. Start gathers the components, saves the trail
 * length and emitter counts that on() later restores, and switches everything off. on() runs on
 * enable when isPlayOnAwake is set and can switch itself off after stopTime, while off() runs on
 * disable. KillSibling runs once per on() and stops the sibling group after its trail fades or
 * stopSiblingTime passes.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Effects : MonoBehaviour  {
	
//// SHARED //////////////////////////////////////////////////////////////////////

public float stopTime;
public float stopSiblingTime;
public GameObject emitterSiblingObj;


//// PRIVATE ////////////////////////////////////////////////////////////////////

private ParticleSystem[] selfParticleSystems;
private ParticleEmitter[] selfParticleEmitters;
private ParticleSystem[] siblingParticleSystems;
private ParticleEmitter[] siblingParticleEmitters;

private int[] selfParticleEmitterSettings;
private int[] siblingParticleEmitterSettings;

private GameObject selfObj;
private GameObject siblingObj;

private Animation[] selfAnimations;
private SpriteAnim[] selfSprite;

private TrailRenderer selfTrailRenderer;
private TrailRenderer siblingTrailRenderer;


private float selfTrailRendererSettings;

private ParticleSystem.EmissionModule emissionModule;

public bool isPlayOnAwake;

////////////////////////////
public void Start () {
	
	// Self
	selfObj = this.transform.GetChild(0).gameObject;
	selfParticleSystems		= ToolsX.RecursiveChildrenToParticleSystems(this.gameObject, true);
	selfParticleEmitters	= ToolsX.RecursiveChildrenToParticleEmitters(this.gameObject, true);
	
	// Sibling
	if (emitterSiblingObj){
		siblingObj = selfObj.transform.GetChild(0).gameObject;
		siblingParticleSystems	= ToolsX.RecursiveChildrenToParticleSystems(emitterSiblingObj, true);
		siblingParticleEmitters	= ToolsX.RecursiveChildrenToParticleEmitters(emitterSiblingObj, true);
		siblingTrailRenderer	= ToolsX.RecursiveChildToTrailRenderer(emitterSiblingObj, true);
	}
	
	// Self
	selfAnimations	= ToolsX.RecursiveChildrenToAnimations(this.gameObject, true);
	selfTrailRenderer = ToolsX.RecursiveChildToTrailRenderer(this.gameObject, true);
	selfSprite = SpriteAnim.RecursiveChildrenToSprite(this.gameObject, true);
	
	// Saved here because off() sets the trail time to 0 and on() restores it from this value.
	if (selfTrailRenderer)
		selfTrailRendererSettings = selfTrailRenderer.time;
	
	// Each entry lines up by index with its emitter; with no sibling object the sibling array
	// stays null.
	selfParticleEmitterSettings = SaveEmitterSettings(selfParticleEmitters);
	siblingParticleEmitterSettings = SaveEmitterSettings(siblingParticleEmitters);
	
	off();
	// The first OnEnable ran before the arrays above were filled, so play-on-awake plays from here.
	if (isPlayOnAwake) StartCoroutine(on());
}

public void OnEnable () { if (isPlayOnAwake) StartCoroutine(on()); }
public void OnDisable () { off(); }

////////////////////////////
//// LOAD
////////////////////////////
public int[] SaveEmitterSettings( ParticleEmitter[] inEmitters )
{
	int[] emitSettings = null;
	if (inEmitters != null)
	{
		int emitLength = inEmitters.Length;
		emitSettings = new int[emitLength];
		for (int i = 0; i < emitLength; i++)
			emitSettings[i]	= (int)inEmitters[i].minEmission;
	}
	return emitSettings;
}

////////////////////////////
//// ON
////////////////////////////
public IEnumerator on ()
{
	int i;
	
	// Play Particles
	if (selfParticleSystems != null)
		for (i = 0; i < selfParticleSystems.Length; i++){
			
			// To bypass "OnEnable"
			selfParticleSystems[i].gameObject.SetActive(true);
			
			// Revived
			selfParticleSystems[i].Simulate(0, true, true);
			
			// Automatically revived - some problems with exploded particles
			emissionModule = selfParticleSystems[i].emission;
			emissionModule.enabled = true;
			
			// Playstart
			selfParticleSystems[i].Play();
			
		}
	
	// Emit Particles
	if (selfParticleEmitters != null)
		for (i = 0; i < selfParticleEmitters.Length; i++){
			selfParticleEmitters[i].gameObject.SetActive(true);
			// A one-shot burst of the saved count, not continuous emission.
			selfParticleEmitters[i].Emit(selfParticleEmitterSettings[i]);
		}
	
	// Play OT-Animation
	if (selfAnimations != null)
		for (i = 0; i < selfAnimations.Length; i++)
		{
			selfAnimations[i].gameObject.SetActive(true);
			// Rewinding the time and restoring speed to 1 undoes off(), which sets speed to 0.
			selfAnimations[i][selfAnimations[i].clip.name].time = 0;
			selfAnimations[i][selfAnimations[i].clip.name].speed = 1;
			selfAnimations[i].Play(selfAnimations[i].clip.name);
		}
	
	// Play Sprite
	if (selfSprite != null)
		for (i = 0; i < selfSprite.Length; i++)
			StartCoroutine(selfSprite[i].Play());
		
	// Play TrailRenderer
	if (selfTrailRenderer){
		selfTrailRenderer.Clear();
		selfTrailRenderer.time = selfTrailRendererSettings;
	}
	
	StopCoroutine("KillSibling");
	
	// Unity can't start a coroutine on an inactive object, so the sibling wind-down is skipped in
	// that case. Starting it by name lets the StopCoroutine above cancel an earlier run.
	if (gameObject.activeInHierarchy)
		StartCoroutine("KillSibling");
	
	// Die ?
	if (stopTime > 0)
	{
		yield return new WaitForSeconds(stopTime);
		this.off();
	}
}

public IEnumerator KillSibling()
{
	int i;
	
	// Fade out TrailRenderer
	if (siblingTrailRenderer)
		while(siblingTrailRenderer.time != 0){
			// Shortens the trail by one second of lifetime per second, so a trail time of 0.5
			// reaches 0 after about half a second.
			siblingTrailRenderer.time = Mathf.MoveTowards(siblingTrailRenderer.time, 0, Time.deltaTime*1);
			yield return null;
		}
	else
		yield return new WaitForSeconds(stopSiblingTime);
	
	// Stop ParticleSystem
	if (siblingParticleSystems != null)
		for (i = 0; i < siblingParticleSystems.Length; i++)
		{
			siblingParticleSystems[i].Stop();
			siblingParticleSystems[i].gameObject.SetActive(false);
		}
	
	// Stop ParticleEmitter
	if (siblingParticleEmitters != null)
		for (i = 0; i < siblingParticleEmitters.Length; i++)
		{
			siblingParticleEmitters[i].emit = false;
			siblingParticleEmitters[i].ClearParticles();
			siblingParticleEmitters[i].gameObject.SetActive(false);
		}
}

////////////////////////////
//// OFF
////////////////////////////
public void off ()
{
	// Leaves the sibling group alone; only KillSibling stops it.
	int i = 0;
	
	// Stop Animation
	if (selfAnimations != null)
		for (i = 0; i < selfAnimations.Length; i++)
		{
			selfAnimations[i][selfAnimations[i].clip.name].speed = 0;
			selfAnimations[i][selfAnimations[i].clip.name].time = 0;
			selfAnimations[i].Stop();
		}
		
	// Stop TrailRenderer
	if (selfTrailRenderer)
		selfTrailRenderer.time = 0;
	
	// Stop ParticleSystem
	if (selfParticleSystems != null)
		for (i = 0; i < selfParticleSystems.Length; i++)
		{
			selfParticleSystems[i].Stop();
			selfParticleSystems[i].Clear();
			selfParticleSystems[i].gameObject.SetActive(false);
		}
	
	// Stop ParticleEmitter
	if (selfParticleEmitters != null)
		for (i = 0; i < selfParticleEmitters.Length; i++)
		{
			selfParticleEmitters[i].emit = false;
			selfParticleEmitters[i].ClearParticles();
			selfParticleEmitters[i].gameObject.SetActive(false);
		}
}
}
