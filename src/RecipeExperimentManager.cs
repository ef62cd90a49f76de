/*
 * Overrides each recipe's minutes and cost with numbers from per-recipe A/B test variants. Awake
 * either activates at once or waits for the A/B testing manager's OnInit event, and unsubscribes
 * after that single run. Activate spawns one template child per recipe, names its variant after
 * the recipe and reads two NumberExperiment values from it. recipeVariant keeps the variant made
 * for each recipe.
 */
using System.Collections.Generic;
using UnityEngine;


public class RecipeExperimentManager : RecipeManager
{
    public string variantName;
    public GameObject template;
    public Dictionary<Recipe, ABTestingVariant> recipeVariant;

    private bool _didInit = false;
    public bool DidInit
    {
        get { return _didInit; }
    }

    public override void Awake()
    {
        base.Awake();

        if (template != null)
        {
            recipeVariant = new Dictionary<Recipe, ABTestingVariant>();

            if (ABTestingManager.StatusDisabled)
            {
                // Activation waits until the service starts; Init then removes the handler, so it
                // fires only once.
                ABTestingManager.OnInit += Init;
            }
            else
            {
                Activate();
            }
        }
        else
        {
            Debug.LogError("RECIPE EXPERIMENT: no template", gameObject);
        }
    }

    /// <summary>
    /// A manager left before the service started must not be activated by it later.
    /// </summary>
    void OnDestroy()
    {
        ABTestingManager.OnInit -= Init;
    }

    void Init()
    {
        Activate();

        ABTestingManager.OnInit -= Init;
    }

    void Activate()
    {
        // Set before the loop, so DidInit is true even when the recipe list is empty.
        _didInit = true;

        foreach (Recipe recipe in recipeList)
        {
            if (recipe != null)
            {
                GameObject child = NGUITools.AddChild(gameObject, template);

                ABTestingVariant variant = child.GetComponent<ABTestingVariant>();
                // With variantName "Recipe " and a recipe named Torch, the variant is named
                // "Recipe Torch".
                variant.variantName = variantName + recipe.name;

                // The template must carry at least two NumberExperiment components: the first is
                // bound to minutes and the second to cost.
                NumberExperiment[] experiments = child.GetComponents<NumberExperiment>();

                NumberExperiment experiment = experiments[0];
                experiment.element = "minutes";
                experiment.Activate();
                // Only positive numbers override. A value that failed to load and kept a default
                // of zero or below leaves the recipe unchanged.
                if (experiment.Value > 0.0f)
                {
                    recipe.minutes = experiment.Value;
                }

                experiment = experiments[1];
                experiment.element = "cost";
                experiment.Activate();
                if (experiment.Value > 0.0f)
                {
                    recipe.cost = experiment.Value;
                }

                // A recipe listed twice gets a second child, and this entry then points at the
                // later variant.
                recipeVariant[recipe] = variant;
            }
            else
            {
                Debug.LogWarning("RECIPE EXPERIMENT: invalid recipe");
            }
        }
    }
}
