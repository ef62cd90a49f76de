using UnityEngine;
using Syravia.Terrain.chunk;

public class IfTouch : MonoBehaviour
{
	public TerrainCharacterController controller;
	public TerrainNavigator motor;
	public GameObject fire;
	public GameObject bubbles;
	public GameObject poison;

	private float delta;
	private float delta2;

	void Start () 
	{
		// Hazard indicators stay on for five seconds after the last touch, counted down in Update.
		controller.OnTouching += OnFire;
		motor.EnterBlock += HeadEnterBlock;
	}
	
	void Update ()
	{
		delta -= Time.deltaTime;
		// Clamped at zero so the timers cannot go far negative between touches.
		if (delta <= 0) delta = 0;
		fire.SetActive(delta > 0);

		delta2 -= Time.deltaTime;
		if (delta2 <= 0) delta2 = 0;
		poison.SetActive(delta2 > 0);
	}

	private void OnFire (Syravia.Terrain.chunk.Block block)
	{
		// Acid and lava share the fire effect; cactus uses the poison effect.
		if (block.type == Syravia.Terrain.chunk.BlockTypes.Acid || 
				block.type == Syravia.Terrain.chunk.BlockTypes.Lava)
				delta = 5;
		if (block.type == Syravia.Terrain.chunk.BlockTypes.Cactus)
			delta2 = 5;
	}

	private void HeadEnterBlock(Block block)
	{
		// Bubbles follow the block the head is in, turning off on entering any non-water block.
		bubbles.SetActive(block.type == BlockTypes.Water);
	}
}
