/*
 * Start calls OnEnable, but that method, like Awake, is empty, so nothing happens.
 */
using UnityEngine;

public class IfIAP : MonoBehaviour 
{	
	void OnEnable()
	{
	}

	void Awake()
	{
	}

	void Start()
	{
		OnEnable();
	}
}
