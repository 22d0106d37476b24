using UnityEngine;
[System.Serializable]
public class EmitController : MonoBehaviour
{

	//emit controller
	float timeEnd;
	public float lifetime;

	public virtual void  Start ()
	{
		// get the start time of the entity
		timeEnd = Time.time + lifetime;
	}

	public virtual void  Update ()
	{
		// Stops new emission lifetime seconds after Start. Particles already out remain.
		if (Time.time >= timeEnd) {
			// we're past the end time
			// stop the emitter
			particleEmitter.emit = false;
		}
	}
}
