/*
 * Loads crafting recipes from XML: first the built-in text assets grouped by creative category,
 * then, for creative owners, user files from two folders. Recipes go into a per-category
 * dictionary, a flat list and a RecipeMatcher keyed by Recipe equality. search(Recipe) first tries
 * mixing dyes into a single colourable item, and otherwise looks the grid up in the matcher,
 * returning a clone whose result can take its data from an ingredient. RecipeXml mirrors the file
 * layout for XmlSerializer. Awake fills everything, and user recipes go into lists that the
 * built-in pass created.
 */
using System.Collections.Generic;
using System.ComponentModel;
using InvSimpleItemObject = InvBaseItem;
using UObject = UnityEngine.Object;
using System.IO;
using System.Xml.Serialization;
using System.Xml;
using System;
using UnityEngine;
using Syravia.Terrain.renderer;
using System.Linq;
using Syravia.Terrain;
using Syravia.Terrain.chunk;
using Application = UnityEngine.Application;

public class RecipeManager : MonoBehaviour
{
    public bool useCustomRecipes = true;

    /// <summary>
    /// Holds every accepted recipe keyed by the recipe itself, so of several equal grids only the
    /// first added is kept.
    /// </summary>
    protected RecipeMatcher matcher = new RecipeMatcher();

    
    [System.Serializable]
    public class CategorizedRecipes
    {
        public InvBaseItem.CreativeCategory category;
        public TextAsset[] recipes;
    }

    public List<CategorizedRecipes> categorizedRecipes = new List<CategorizedRecipes>();
    public List<Recipe> recipeList = new List<Recipe>();
    /// <summary>
    /// Filled by AddBuiltinRecipes; user recipes are added to the list for their result's category.
    /// </summary>
    public Dictionary<InvBaseItem.CreativeCategory, List<Recipe>> categorized = new Dictionary<InvBaseItem.CreativeCategory, List<Recipe>>();

    public enum Category : byte
    {
        Table,
        Furnace,
        Cauldron,
    }

    /// <summary>
    /// A non-zero per-character preference under "Recipe: " plus the name marks the recipe as
    /// unlocked.
    /// </summary>
    public static bool IsUnlocked(string recipeName) {
        return CharPrefs.Current().GetInt("Recipe: " + recipeName, 0) != 0;
    }

    public ICollection<InvBaseItem.CreativeCategory> Categories()
    {
        return categorized.Keys;
    }

    protected InvGameItem ToGameItem(RecipeXml.Item xmlItem)
    {
        // The data value is cast to a byte, so only its low eight bits are kept.
        return InvDatabase.CreateItem(xmlItem.name, (byte)xmlItem.data, xmlItem.count);
    }

    /// <summary>
    /// Each XML row becomes the first index, so rows of 3 and 2 items give a 2 by 3 grid. An empty
    /// row array makes Max throw.
    /// </summary>
    protected InvGameItem[,] ToGameItems(RecipeXml.Row[] rows)
    {
        //Get the max width of the all the rows.
        var width = rows.Select(row => row.items.Length).Max();
        var items = new InvGameItem[rows.Length, width];
        for (int i = 0; i < rows.Length; ++i)
        {
            // Cells past the end of a shorter row stay empty.
            for (int k = 0; k < rows[i].items.Length; ++k)
            {
                items[i,k] = ToGameItem(rows[i].items[k]);
            }
        }
        return items;
    }

    /// <summary>
    /// Returns the name of the first item flagged inheritData, scanning rows in order, or null if
    /// there is none.
    /// </summary>
    protected String findInherit(RecipeXml.Row[] rows)
    {
        foreach (var row in rows) {
            foreach (var item in row.items) {
                if (item.inheritData) {
                    return item.name;
                }
            }
        }
        return null;
    }

    public Recipe parse(string text)
    {
        return parse(new StringReader(text));
    }

    public Recipe parse(TextReader text)
    {
        XmlSerializer deserializer = new XmlSerializer(typeof(RecipeXml));
        XmlReaderSettings settings = new XmlReaderSettings();
        // With no resolver, external DTDs and entities that the file references are not fetched.
        settings.XmlResolver = null;
        RecipeXml output;
        using (XmlReader reader = XmlReader.Create(text, settings))
        {
            output = (RecipeXml)deserializer.Deserialize(reader);
        }

        // A creative element marks a recipe that exists only in creative mode; in any other mode
        // it is dropped.
        if (output.creative != null && TerrainLoader.Mode != WorldMode.CREATIVE)
        {
            return null;
        }
        if (output.result == null)
        {
            UnityEngine.Debug.LogWarning("RECIPE MANAGER: Failed to create result in recipe '" + output.name + "'");
            return null;
        }
        InvGameItem result = ToGameItem(output.result);
        Recipe recipe = new Recipe {
                                        name = output.name,
                                        mana = output.mana,
                                        ingredients = ToGameItems(output.rows),
                                        result = result,
                                        inheritData = findInherit(output.rows),
                                    };
        if (output.timed != null) {
            float time_factor = 1f;
            
            // The factor is 1, so minutes pass through unchanged apart from the conversion to
            // float.
            recipe.minutes = (float)(output.timed.minutes * time_factor);
            recipe.cost = output.timed.cost;
        }
        // An unlocked recipe gets no locks, even when the file lists them.
        if (IsUnlocked(recipe.name))
        {
        }
        else if (output.locked != null) 
        {
            recipe.locks = new List<RecipeLocked>();
            // Quest and achievement entries become lock objects; any other entry type is logged
            // and adds no lock.
            foreach (RecipeXml.LockedInfo lock_info in output.locked.info) {
                if (lock_info is RecipeXml.Quest) {
                    recipe.locks.Add(new RecipeLockedQuest(((RecipeXml.Quest)lock_info).npc));
                } else if (lock_info is RecipeXml.Achieve) {
                    recipe.locks.Add(new RecipeLockedAchieve(((RecipeXml.Achieve)lock_info).title));
                } else {
                    UnityEngine.Debug.LogWarning("RECIPE MANAGER: Recipe " + output.name + " has no description");
                }
            }
        }
        int durability = recipe.result.baseItem.durability;
        // Example: durability 4 with count 6 leaves a remainder of 2 and warns, while count 8
        // passes. A durability of 0 or 1 is never checked.
        if (durability > 1 && recipe.result.count % durability != 0)
        {
            UnityEngine.Debug.LogWarning("RECIPE: Count does not match durability for " + recipe.name);
        }
        return recipe;
    }

    /// <summary>
    /// Recipes that parse rejected arrive as null and are skipped. Others go to the category, the
    /// flat list and the matcher, where a duplicate only produces a warning.
    /// </summary>
    protected void AddRecipe(List<Recipe> category, Recipe recipe)
    {
        if (recipe == null)
            return;
        category.Add(recipe);
        recipeList.Add(recipe);
        matcher.Add(recipe);
    }

    /// <summary>
    /// A failure inside one category is caught after its loop, so that category is never stored in
    /// categorized, although its earlier recipes are already in recipeList and the matcher.
    /// </summary>
    public void AddBuiltinRecipes() {
        foreach (var recipeCategory in categorizedRecipes)
        {
            try {
                if (recipeCategory != null && recipeCategory.recipes != null && recipeCategory.recipes.Length > 0)
                {
                    List<Recipe> category = new List<Recipe>();
                    foreach (var recipe in recipeCategory.recipes)
                    {
                        if (recipe != null)
                        {
                            AddRecipe(category, parse(recipe.text));
                        }
                    }
                    categorized[recipeCategory.category] = category;
                }
            } catch (Exception e) {
                UnityEngine.Debug.LogError(e.Message, this);
            }
        }
        //We remove this list so it is only used once.
        categorizedRecipes = null;
    }

    /// <summary>
    /// Each *.xml file is handled on its own. A null recipe, a missing category or bad XML throws,
    /// which is caught and logged, and the next file is tried.
    /// </summary>
    public void AddUserRecipes(string folder) {
        UnityEngine.Debug.Log("Loading recipes from folder " + folder);
        if (!Directory.Exists(folder)) {
            return;
        }
        foreach (var filename in Directory.GetFiles(folder, "*.xml")) {
            try {
                using (var reader = new StreamReader(filename)) {
                    var recipe = parse(reader);
                    recipe.custom = true;
                    // The target list is the one for the result item's category, so a category
                    // with no built-in recipes throws here.
                    AddRecipe(categorized[recipe.result.baseItem.category], recipe);
                    UnityEngine.Debug.Log("Custom recipe added " + recipe.name);
                }
            } catch (Exception e) {
                UnityEngine.Debug.LogError("Unable to load user recipe from file " + filename);
                UnityEngine.Debug.LogError(e, this);
            }
        }
    }
    // Use this for initialization
    public virtual void Awake()
    {
        // Built-in recipes must load first, because user recipes are filed into the category lists
        // that pass creates.
        AddBuiltinRecipes();
        if(IAPInventory.hasCreative && useCustomRecipes) {
			AddUserRecipes(Path.Combine(Application.persistentDataPath,"recipe"));
			AddUserRecipes("/sdcard/BlockStory/recipe");
          

        }
    }
    /// <summary>
    /// Recognises a grid of dyes plus exactly one colourable item. Each dye's R, Y and B parts are
    /// summed with the item's own, and if no part exceeds 3 the result is that item's base type in
    /// the mixed colour. Example: an item with R 1 and one dye with Y 1 give R 1, Y 1, B 0. A
    /// second non-dye item, a non-colourable item, dyes adding nothing, or an empty grid give null.
    /// </summary>
    protected virtual IRecipe matchSnow(Recipe recipe)
    {
        byte R = 0;
        byte Y = 0;
        byte B = 0;
        InvGameItem snow = null;
        var items = recipe.ingredients;
        var width = items.GetLength(0);
        var height = items.GetLength(1);
        for(int x = 0; x < width; x++) {
            for(int y = 0; y < height; y++) {
                var item = items[x, y];
                if (item == null || item.baseItem == null) {
                    continue;
                }
                if (item.baseItem.name == "Dye") {
                    byte rgb = item.data;
                    R += RYBUtil.getR(rgb);
                    Y += RYBUtil.getY(rgb);
                    B += RYBUtil.getB(rgb);
                } else {
                    if (snow != null) {
                        //We found multiple baseitems.
                        return null;
                    }
                    if (item.baseItem.isRYB) {
                        snow = item;
                    } else {
                        return null; //Some other random item like a tree
                    }
                }
            }
        }
        if (snow == null || R + Y + B == 0) {
            //Nothing to mix
            return null;
        }
        byte rgbase = snow.data;
        R += RYBUtil.getR(rgbase);
        Y += RYBUtil.getY(rgbase);
        B += RYBUtil.getB(rgbase);
        if (R > 3 || Y > 3 || B > 3) {
            return null;
        }
        byte color = RYBUtil.getRYB(R, Y, B);
        //We've got a match we just have to figure out which snow to go with it. (We assume the
        //evolution turns a snow to a slightly darker rgb version of itself)
        var retval = recipe.Clone();
        // The clone keeps the caller's grid as its ingredients, with every count set to 1 below.
        var rItems = retval.ingredients;
        //Set all the ingredients to just 1. (It shouldn't matter but still).
        width = rItems.GetLength(0);
        height = rItems.GetLength(1);
        for(int x = 0; x < width; x++) {
            for(int y = 0; y < height; y++) {
                var item = rItems[x, y];
                if (item != null) {
                    item.count = 1;
                }
            }
        }
        // Built from the base item's ID alone, so the only data carried over is the colour set
        // next.
        retval.result = new InvGameItem(snow.baseItemID);
        retval.result.data = color;
        return retval;
    }

    /// <summary>
    /// Dye mixing takes precedence over any matching stored recipe.
    /// </summary>
    public virtual IRecipe search(Recipe recipe) {
        IRecipe color_snow = matchSnow(recipe);
        if (color_snow != null) {
            return color_snow;
        }
        return searchMatcher(recipe);
    }

    /// <summary>
    /// Linear scan that returns the first recipe with that name; pass false to get the shared
    /// stored instance.
    /// </summary>
    public Recipe search(string name, bool clone = true)
    {
        foreach (var item in recipeList)
        {
            if (item.name == name)
            {
                //cloning recipes can double the memory usage so let's only do it when we want to.
                return clone ? item.Clone() : item;
            }
        }
        return null;
    }

    private Recipe searchMatcher(Recipe recipe)
    {
        Recipe r = matcher.search(recipe);
        if (r != null) {
            r = r.Clone();
            if (r.inheritData != null) {
                // Copies into the clone's result the data of the query's ingredient named by
                // inheritData, so the stored recipe stays unchanged.
                r.result.data = recipe.findIngredient(r.inheritData).data;
            }
        }
        return r;
    }
}

[System.Serializable]
public class RecipeMatcher
{
    /// <summary>
    /// Keys and values are the same recipes; lookup uses the Recipe type's own equality and hash,
    /// after which quantities are checked.
    /// </summary>
    public Dictionary<Recipe, Recipe> recipes = new Dictionary<Recipe, Recipe>();
    public Recipe search(Recipe recipe)
    {
        Recipe matchingRecipe;
        if (recipes.TryGetValue(recipe, out matchingRecipe)) {
            // A locked recipe matches nothing.
            if (matchingRecipe.locked) {
                return null;
            }
            //The hash matches for these objects. But we have to make sure all the
            //items are there as well as enough of each item.
            if (matchingRecipe.HasEnough(recipe))
            {
                return matchingRecipe;
            }
        }
        return null;
    }

    public void Add(Recipe recipe) {
        Recipe existing;
        // The first recipe with a given key stays; later equal ones are only logged.
        if(recipes.TryGetValue(recipe, out existing)) {
            Debug.LogWarning("Recipe " + recipe.name + " matches " + existing.name);
        } else {
            recipes.Add(recipe, recipe);
        }
    }
}


/// <summary>
/// Expected shape: a root recipe element with name and mana attributes, row elements holding item
/// elements, optional locked, creative and timed elements, and a result element.
/// </summary>
[XmlRootAttribute("recipe")]
[Serializable]
public class RecipeXml
{
    [System.Serializable]
    public class Item
    {
        [XmlAttribute]
        public string name;
        [DefaultValue(0)]
        [XmlAttribute]
        public int data;
        /// <summary>
        /// Missing attributes keep the field initializers, so an item without count has count 1 and
        /// one without data has data 0.
        /// </summary>
        [DefaultValue(1)]
        [XmlAttribute]
        public int count = 1;
        [DefaultValue(false)]
        [XmlAttribute]
        public bool inheritData = false;
    }

    [System.Serializable]
    public class Row
    {
        [XmlElement("item")]
        public Item[] items;
    }

    [System.Serializable]
    public class Timed
    {
        [XmlAttribute("minutes")]
        public double minutes;
        [XmlAttribute("cost")]
        public float cost;
    }

    [System.Serializable]
    public class LockedInfo
    {
    }

    [System.Serializable]
    public class Quest : LockedInfo {
        [XmlAttribute]
        public string npc;
    }

    [System.Serializable]
    public class Achieve : LockedInfo {
        [XmlAttribute]
        public string title;
    }

    [System.Serializable]
    public class Locked
    {
        /// <summary>
        /// The element name selects the type: quest becomes a Quest with an npc attribute, and
        /// achieve becomes an Achieve with a title.
        /// </summary>
        [XmlElement("quest", typeof(Quest))]
        [XmlElement("achieve", typeof(Achieve))]
        public LockedInfo[] info;
    } 

    [XmlAttribute]
    public string name;
    [XmlAttribute]
    [DefaultValue(0f)]
    public float mana;

    [XmlElement("locked")]
    public Locked locked;
    /// <summary>
    /// Only its presence is tested, so an empty creative element is enough.
    /// </summary>
    [XmlElement("creative")]
    public LockedInfo creative;

    [XmlElement("row")]
    public Row[] rows;
    
    [XmlElement("timed")]
    public Timed timed;
    /// <summary>
    /// It has no attribute, so the serializer reads it from an element named result.
    /// </summary>
    public Item result;    
}
