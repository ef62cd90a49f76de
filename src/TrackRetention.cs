/*
 * Reports 1-, 7- and 30-day retention goals for an A/B test. The first run stores the start time
 * in PlayerPrefs. Later runs measure whole days since then and report each milestone once,
 * remembering the highest reached under a key built from the experiment name. Activate removes the
 * component when done, whether it runs from Start or after the A/B testing manager's OnInit event.
 */
using System;
using UnityEngine;


public class TrackRetention : MonoBehaviour
{
    public ABTestingVariant variant;
    public string experiment;

    private void Start()
    {
        // If the manager is neither disabled nor enabled, nothing is tracked and the component
        // stays.
        if (ABTestingManager.StatusDisabled)
        {
            ABTestingManager.OnInit += Init;
        }
        else if (ABTestingManager.StatusEnabled)
        {
            Activate();
        }
    }

    private void Init()
    {
        Activate();

        ABTestingManager.OnInit -= Init;
    }

    public void Activate()
    {
        DateTime now = System.DateTime.Now;
        string startDate = PlayerPrefs.GetString("StartDateTime", string.Empty);

        // The first session only records the start; no goal can be reached yet.
        if (string.IsNullOrEmpty(startDate))
        {
            startDate = now.ToString();
            PlayerPrefs.SetString("StartDateTime", startDate);
            Debug.Log("Started playing: " + startDate);
        }
        else
        {
            TimeSpan elapsed = now - DateTime.Parse(startDate);

            Debug.Log("Started playing: " + startDate);
            Debug.Log("Elapsed time: " + elapsed);

            string key = this.experiment + " Retention Rate";

            int level = PlayerPrefs.GetInt(key, 0);

            if (variant == null)
            {
                variant = GetComponent<ABTestingVariant>();
            }

            if (variant != null)
            {
                if (!variant.DidInit)
                {
                    variant.Activate();
                }

                if (variant.DidInit)
                {
                    // Days counts whole days, so 1 day and 23 hours gives 1.
                    int days = elapsed.Days;
                    Debug.Log("RETENTION: Days = " + days + " ; Rate = " + level);

                    // The checks run in order and each advances level, so one run can pass several
                    // milestones. At 10 days with level 0, both the 1-day and the 7-day goals are
                    // reported and 7 is stored.
                    if (days >= 1 && level == 0)
                    {
                        Debug.Log("1-Day Retention Rate");
                        PlayerPrefs.SetInt(key, 1);
                        variant.TrackGoal("1-Day Retention Rate");
                        level = 1;
                    }

                    if (days >= 7 && level == 1)
                    {
                        Debug.Log("7-Day Retention Rate");
                        PlayerPrefs.SetInt(key, 7);
                        variant.TrackGoal("7-Day Retention Rate");
                        level = 7;
                    }

                    if (days >= 30 && level == 7)
                    {
                        Debug.Log("30-Day Retention Rate");
                        PlayerPrefs.SetInt(key, 30);
                        variant.TrackGoal("30-Day Retention Rate");
                    }
                }
            }
        }

        // Removed after one attempt, even when no variant was found; outside play mode the
        // component is kept.
        if (Application.isPlaying)
        {
            Destroy(this);
        }
    }
}
