/*
 * Shows status effects on a character. Touching acid or lava keeps the fire effect on for five
 * seconds, touching cactus does the same for poison, and bubbles show while the head is in a water
 * block.
 */
using UnityEngine;
using Syravia.Terrain.chunk;

public class IfTouch : MonoBehaviour
{
	public TerrainCharacterController controller;
	public TerrainNavigator motor;
	public GameObject fire;
	public GameObject bubbles;
	public GameObject poison;

	private float fireTime;
	private float poisonTime;

	void Start () 
	{
		controller.OnTouching += OnFire;
		motor.EnterBlock += HeadEnterBlock;
	}
	
	void Update ()
	{
		// The timers count down to zero. A new touch resets a timer to 5 rather than adding to it.
		fireTime -= Time.deltaTime;
		if (fireTime <= 0) fireTime = 0;
		fire.SetActive(fireTime > 0);

		poisonTime -= Time.deltaTime;
		if (poisonTime <= 0) poisonTime = 0;
		poison.SetActive(poisonTime > 0);
	}

	private void OnFire (Syravia.Terrain.chunk.Block block)
	{
		if (block.type == Syravia.Terrain.chunk.BlockTypes.Acid || 
				block.type == Syravia.Terrain.chunk.BlockTypes.Lava)
				fireTime = 5;
		if (block.type == Syravia.Terrain.chunk.BlockTypes.Cactus)
			poisonTime = 5;
	}

	private void HeadEnterBlock(Block block)
	{
		bubbles.SetActive(block.type == BlockTypes.Water);
	}
}
