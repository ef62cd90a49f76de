/*
 * Keeps an arrow marker at a target point, facing away from the player each frame. SetTargetPos
 * moves it and makes it visible; until then it sits at (0, 100, 0).
 */
using UnityEngine;

public class LDChangAn : MonoBehaviour {

    public static LDChangAn Instance;
    Vector3 vTargetPos = new Vector3(0, 100, 0);

    void Awake()
    {
        Instance = this;
    }

	void Update () {
        transform.position = vTargetPos;
        transform.LookAt(PlayerHealth.instance.transform);
        // After LookAt faces the player, adding 180 degrees of yaw turns the arrow to face
        // directly away.
        transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, transform.localEulerAngles.y + 180f, transform.localEulerAngles.z);
	}

    public void showArrow(bool isShow)
    {
        gameObject.SetActive(isShow);
    }

    public void SetTargetPos(Vector3 _vTargetPos)
    {
        vTargetPos = _vTargetPos;
        gameObject.SetActive(true);
    }
}
