using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hands out the floating damage and heal labels, reusing labels whose time is up instead of
/// making new ones for every hit.
/// </summary>
public class LabelObjPool : MonoBehaviour
{
    public enum LabelType
    {
        Normal,
        PlayerHeal,
        PlayerHit
    }

    public GameObject normalLabel;
    public GameObject playerHealLabel;
    public GameObject playerHitLabel;
    /// <summary>Seconds a label stays up before it goes back to the pool.</summary>
    public float lifeTime = 1.5f;

    private static LabelObjPool _instance;
    private readonly List<GameObject>[] free = new List<GameObject>[] { new List<GameObject>(), new List<GameObject>(), new List<GameObject>() };

    public static LabelObjPool GetLabelObjPool
    {
        get { return _instance; }
    }

    void Awake()
    {
        _instance = this;
    }

    void OnDestroy()
    {
        if (_instance == this)
            _instance = null;
    }

    /// <summary>
    /// Returns an active label of the given type, or null when no prefab is set for it.
    /// </summary>
    public GameObject CreateLabelFromPool(LabelType type)
    {
        List<GameObject> list = free[(int)type];
        GameObject label = null;
        while (list.Count > 0 && label == null)
        {
            // A label destroyed with the mob it was parented to reads as null and is skipped.
            label = list[list.Count - 1];
            list.RemoveAt(list.Count - 1);
        }

        if (label == null)
        {
            GameObject prefab = Prefab(type);
            if (prefab == null)
                return null;
            label = (GameObject)Instantiate(prefab);
        }

        label.transform.localScale = Vector3.one;
        label.SetActive(true);
        StartCoroutine(Return(label, type));
        return label;
    }

    private GameObject Prefab(LabelType type)
    {
        switch (type)
        {
            case LabelType.PlayerHeal:
                return playerHealLabel;
            case LabelType.PlayerHit:
                return playerHitLabel;
            default:
                return normalLabel;
        }
    }

    private IEnumerator Return(GameObject label, LabelType type)
    {
        yield return new WaitForSeconds(lifeTime);
        if (label != null)
        {
            label.SetActive(false);
            label.transform.parent = transform;
            free[(int)type].Add(label);
        }
    }
}
