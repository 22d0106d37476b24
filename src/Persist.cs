/*
 * Keeps its game object alive across scene loads; Update does nothing.
 */
using System;
using UnityEngine;

[Serializable]
public class Persist : UnityEngine.MonoBehaviour
{
	public virtual void Awake()
	{
		DontDestroyOnLoad(this);
	}
	
	public virtual void Update()
	{
	}
}
