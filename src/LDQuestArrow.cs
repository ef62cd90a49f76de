/*
 * While active, points an arrow each frame from the player's position toward a world target. Awake
 * sets the static Instance and hides the object. SetTargetPos stores a new target and shows the
 * arrow, and showArrow toggles it.
 */
using System;
using UnityEngine;

public class LDQuestArrow:MonoBehaviour
{
    public static LDQuestArrow Instance;
    public Transform transfArrow;
    Vector3 vTargetPos = new Vector3(16, 2, 7);//vOriPos,Updated by setTargetPosition

    // Use this for initialization
    void Awake()
    {
        Instance = this;
        gameObject.SetActive(false);
    }

    void Update()
    {
        transfArrow.forward = Vector3.Normalize(vTargetPos - PlayerHealth.instance.transform.position);
        // The pitch is fixed at 270, so only the yaw toward the target is kept from the direction
        // above.
        transfArrow.eulerAngles = new Vector3(270, transfArrow.eulerAngles.y, transfArrow.eulerAngles.z);
    }

    public void showArrow(bool isShow)
    {
        gameObject.SetActive(isShow);
    }

    public void	SetTargetPos(Vector3 _vTargetPos)
    {
        vTargetPos = _vTargetPos;
        gameObject.SetActive(true);
    }
}
