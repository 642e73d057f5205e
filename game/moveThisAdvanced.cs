/*
 * Moves an object each frame by its own speeds and forces plus accumulating world gravity, with
 * each value optionally randomized once at start.
 */
using UnityEngine;

[System.Serializable]
public class moveThisAdvanced : MonoBehaviour {
	
	public float translationSpeedX = 0f;
	public float translationSpeedY = 1f;
	public float translationSpeedZ = 0f;
	public float translationSpeedXRnd = 0f;
	public float translationSpeedYRnd = 0f;
	public float translationSpeedZRnd = 0f;
	public float forceX = 0f;
	public float forceY = 0f;
	public float forceZ = 0f;
	public float forceXRnd = 0f;
	public float forceYRnd = 0f;
	public float forceZRnd = 0f;
	public float gravity = -10f;
	public float dampening = 1f;
	private float dampeningTargetAtNextSecond = 0;
	private float dampeningTime = 0;
	public float speedTreshold = 0.001f;
	private float gravityAdd = 0;
	
	void Start()
	{
		//start with random forces and speed
		forceX += Random.value * forceXRnd - forceXRnd/2;
		// Each value gets a uniform offset in [-rnd/2, rnd/2]; for example, forceYRnd 2 adds
		// between -1 and 1.
		forceY += Random.value * forceYRnd - forceYRnd/2;
		forceZ += Random.value * forceZRnd - forceZRnd/2;
		translationSpeedX += translationSpeedXRnd * Random.value - translationSpeedXRnd/2;
		translationSpeedY += translationSpeedYRnd * Random.value - translationSpeedYRnd/2;
		translationSpeedZ += translationSpeedZRnd * Random.value - translationSpeedZRnd/2;
	}
	
	void Update()
	{
		//sum up forces, dampening and apply them to object
		if(Mathf.Abs(translationSpeedX) < speedTreshold) translationSpeedX = 0;
        // Speeds below speedTreshold snap to zero so that tiny leftover motion stops.
        if (Mathf.Abs(translationSpeedY) < speedTreshold) translationSpeedY = 0;
        if (Mathf.Abs(translationSpeedZ) < speedTreshold) translationSpeedZ = 0;
        translationSpeedX += Time.deltaTime * forceX;
		translationSpeedY += Time.deltaTime * forceY;
		translationSpeedZ += Time.deltaTime * forceZ;
		// dampeningTime is never reset, so Lerp's t reaches 1 after one second. From then on each
		// speed is simply multiplied by dampening every frame: 0.9 cuts it by a tenth per frame,
		// and 1 leaves it unchanged.
		dampeningTime += Time.deltaTime;
		dampeningTargetAtNextSecond = translationSpeedX*dampening;
		translationSpeedX = Mathf.Lerp(translationSpeedX, dampeningTargetAtNextSecond, dampeningTime);
		dampeningTargetAtNextSecond = translationSpeedY*dampening;
		translationSpeedY = Mathf.Lerp(translationSpeedY, dampeningTargetAtNextSecond, dampeningTime);
		dampeningTargetAtNextSecond = translationSpeedZ*dampening;
		translationSpeedZ = Mathf.Lerp(translationSpeedZ, dampeningTargetAtNextSecond, dampeningTime);
		// Speeds move the object in its local space, while the gravity below uses world space.
		transform.Translate(new Vector3(translationSpeedX, translationSpeedY, translationSpeedZ)*Time.deltaTime);
		
		//gravity
		gravityAdd += gravity * Time.deltaTime;
		// gravityAdd keeps growing, so with gravity -10 the object is falling at 10 units per
		// second after one second.
		transform.Translate(new Vector3(0, gravityAdd, 0)*Time.deltaTime, Space.World);
	}
}
