/*
 * Shows or hides its own GameObject on request; Awake and Start do nothing.
 */
using UnityEngine;

public class LogoShow : MonoBehaviour
{
    void Awake()
    {
    }

    void Start()
    {
    }

    public void showLogo(bool _show)
    {
        gameObject.SetActive(_show);
    }
}
