using System.Collections.Generic;
using UnityEngine;

// The town's kitchen corner (x 6.4..12.4 on the floor; pan the view right to reach it): water, flour and a stone
// under the Workshop's lock, an oven whose door (a Waypoint) is where its bread comes out, a plate (a "Food" snap
// point), an apple, a juice, and Leo with a Mouth. The RecipeBook's rows: water + flour = dough and crumbs,
// dough + oven = bread (the oven stays), water + stone = nothing; stone + flour has no recipe.
public static partial class Scenes
{
    // Kitchen items' animator: the Draggable's states, plus combining (Ingredient), appearing for 0.5 s and then
    // CombineAnimationCompleted (RecipeProduct), and being consumed (Edible).
    static readonly AnimatorController KitchenAnimations = new AnimatorController("KitchenItem")
        .State("Idle").State("PickedUp").State("Dragged").State("Falling")
        .State("Dropped", 0.3f, eventMethod: "DropAnimationCompleted", next: "Idle")
        .State("Combining", 0.5f, next: "Idle").State("Created", 0.5f, eventMethod: "CombineAnimationCompleted", next: "Idle")
        .State("Consumed")
        .Transition(null, "PickedUp", "OnPickedUp").Transition(null, "Dragged", "OnDragged")
        .Transition(null, "Falling", "OnFalling").Transition(null, "Falling", "OnInitialFall")
        .Transition(null, "Dropped", "OnDropped")
        .Transition("PickedUp", "Idle", "OnStable").Transition("Dragged", "Idle", "OnStable").Transition("Falling", "Idle", "OnStable")
        .Transition(null, "Combining", "OnCombine").Transition(null, "Created", "OnProductCreated").Transition(null, "Consumed", "OnConsumed");

    static partial void TownRecipes(Town town)
    {
        // Recipe(a, b, products...) makes a row (EditorTools.cs).
        town.Recipes.recipesAsset = new RecipesAsset { name = "Recipes", dataArray = new[] {
            Recipe("Water", "Flour", "Dough", "Crumbs"), Recipe("Dough", "Oven", "Bread", "Oven"), Recipe("Water", "Stone", "") } };
        Kitchen(town, town.ItemPrefab("Dough", 0.8f, 0.5f), "Dough");
        Kitchen(town, town.ItemPrefab("Crumbs", 0.4f, 0.2f));
        Kitchen(town, town.ItemPrefab("Bread", 0.9f, 0.5f));
        Kitchen(town, town.ItemPrefab("Oven", 1.2f, 1f), "Oven");

        Kitchen(town, town.Item("Water", 6.8f, -3.6f, 0.5f, 0.8f), "Water");
        Kitchen(town, town.Item("Flour", 7.6f, -3.6f, 0.8f, 0.8f), "Flour");
        Kitchen(town, town.Item("Stone", 8.4f, -4.4f, 0.6f, 0.4f), "Stone");
        var oven = Kitchen(town, town.Item("Oven", 9.5f, -2.8f, 1.2f, 1f), "Oven");
        var door = new GameObject("OvenDoor");
        door.transform.SetParent(oven.transform, false);
        door.transform.localPosition = new Vector3(0f, 1f, 0f);
        oven.GetComponent<Ingredient>().Set("productSpawnPosition", door.AddComponent<Waypoint>());

        var plate = new GameObject("Plate");
        plate.transform.position = new Vector3(10.7f, -2.4f, 0f);
        plate.AddComponent<SpriteRenderer>().sprite = Sprite.Blank("plate", 80, 15);
        TownSnapPoint<SnapPoint>(plate.transform, "PlateSpot", 0f, 0.3f, "Food", 0.8f);
        var apple = Kitchen(town, town.Item("Apple", 10.4f, -4.6f, 0.6f, 0.6f));
        apple.AddComponent<Edible>();
        apple.AddComponent<Snappable>().snapChannels = new List<SnapChannel> { TownChannel("Food") };
        var juice = Kitchen(town, town.Item("Juice", 9.6f, -4.5f, 0.4f, 0.7f));
        juice.AddComponent<Edible>();
        juice.AddComponent<Liquid>();

        var leo = MakeCharacter(town, "Leo", new Vector2(11.8f, -3.6f), null, "Eat", "Drink");
        var mouth = new GameObject("Mouth");
        mouth.transform.SetParent(leo.transform, false);
        mouth.transform.localPosition = new Vector3(0f, 0.8f, 0f);
        var lips = mouth.AddComponent<BoxCollider2D>();
        lips.size = new Vector2(0.5f, 0.5f);
        lips.isTrigger = true;
        mouth.AddComponent<Mouth>();
    }

    // Gives a town item (or item prefab) the kitchen animator; named, it is also an Ingredient of the town's RecipeBook,
    // with a trigger collider for its contacts.
    static GameObject Kitchen(Town town, GameObject item, string ingredientName = null)
    {
        item.GetComponent<Animator>().runtimeAnimatorController = KitchenAnimations;
        if (ingredientName == null) return item;
        item.GetComponent<BoxCollider2D>().isTrigger = true;
        var ingredient = item.AddComponent<Ingredient>();
        ingredient.ingredientName = ingredientName;
        ingredient.recipeBook = town.Recipes;
        return item;
    }
}
