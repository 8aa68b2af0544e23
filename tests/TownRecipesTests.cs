using System.Linq;
using UnityEngine;
using Xunit;

public class TownRecipesTests
{
    // The town with its tutorial done, the view panned right onto the kitchen corner, then those commands.
    static Harness Kitchen(params string[] commands) => Harness.Town().Run("wait 3", "drag 6.1 -4.8 0.1 -4.8").Run(commands);

    // The placed objects come from the town's restore file, as clones of their prefabs.
    static GameObject Get(Harness h, string name) => h.Find(name + "(Clone)") ?? h.Find(name);

    [Fact]
    public void WaterDroppedOnFlourBecomesDoughAndCrumbsThatAppearThenFall()
    {
        using var h = Kitchen("drag 6.8 -3.6 7.6 -3.6", "wait 0.2");
        Assert.Contains("RecipeBook Lookup: Water + Flour = Dough, Crumbs", h.Log.ToString());
        Assert.Null(Get(h, "Water"));
        Assert.Null(Get(h, "Flour"));
        var dough = h.Find("Dough(Clone)");
        var crumbs = h.Find("Crumbs(Clone)");
        Assert.Equal(("Created", "Created"), (State(dough), State(crumbs)));
        Assert.Equal(dough.transform.position, crumbs.transform.position);   // both where the water was let go
        Assert.Equal(7.55f, dough.transform.position.x, 2);

        h.Run("wait 0.4");                                                    // CombineAnimationCompleted: they fall and land
        Assert.Equal(("Dropped", "Dropped"), (State(dough), State(crumbs)));
        Assert.True(dough.GetComponent<Draggable>().CanBePickedUp);
        Assert.True(crumbs.GetComponent<Draggable>().CanBePickedUp);
        Assert.Equal(-3.6f, dough.transform.position.y, 2);                   // on the floor already: they land where they are
    }

    [Fact]
    public void AProductNamedLikeAnInputKeepsItAndTheOthersComeOutAtItsWaypoint()
    {
        using var h = Kitchen("drag 6.8 -3.6 7.6 -3.6", "wait 1", "drag 7.6 -3.6 6.8 -4.6", "drag 7.6 -3.6 9.5 -2.8", "wait 0.2");
        Assert.Contains("RecipeBook Lookup: Dough + Oven = Bread, Oven", h.Log.ToString());
        Assert.Null(h.Find("Dough(Clone)"));
        var ovens = Object.FindObjectsOfType<Ingredient>().Where(i => i.ingredientName == "Oven").ToArray();
        Assert.Single(ovens);                                                 // the oven stays, no copy of it
        Assert.Equal("Combining", State(ovens[0].gameObject));
        var bread = h.Find("Bread(Clone)");
        Assert.Equal(h.Find("OvenDoor").transform.position.x, bread.transform.position.x);
        Assert.Equal(h.Find("OvenDoor").transform.position.y, bread.transform.position.y);
    }

    [Fact]
    public void PairsWithNoRecipeOrAnEmptyProductListStayAsTheyAre()
    {
        foreach (var (drag, lookup, dropped, other) in new[] {
            ("drag 8.4 -4.4 7.6 -3.6", "Stone + Flour = ???", "Stone", "Flour"),
            ("drag 6.8 -3.6 8.4 -4.4", "Water + Stone = <nothing>", "Water", "Stone") })
        {
            using var h = Kitchen(drag, "wait 1");
            Assert.Contains("RecipeBook Lookup: " + lookup, h.Log.ToString());
            Assert.True(Get(h, dropped).GetComponent<Draggable>().CanBePickedUp);
            Assert.True(Get(h, other).GetComponent<Draggable>().CanBePickedUp);
            Assert.Empty(Object.FindObjectsOfType<RecipeProduct>());
        }
    }

    [Fact]
    public void TheCharacterEatsTheAppleAndDrinksTheJuiceDroppedOnItsMouth()
    {
        using var h = Kitchen("drag 10.4 -4.6 11.8 -2.8", "wait 0.2");
        Assert.Contains("Leo eats Apple(Clone)", h.Log.ToString());
        Assert.Null(Get(h, "Apple"));
        Assert.Equal("Eat", State(Get(h, "Leo")));

        h.Run("drag 9.6 -4.5 11.8 -2.8", "wait 0.2");
        Assert.Contains("Leo drinks Juice(Clone)", h.Log.ToString());
        Assert.Null(Get(h, "Juice"));
        Assert.Equal("Drink", State(Get(h, "Leo")));
    }

    [Fact]
    public void NothingIsEatenWhileTheCharacterIsCarriedNorOnceTheEdibleHasLanded()
    {
        // The apple set on the plate stays edible; the juice put down high on the floor lands.
        using var h = Kitchen("drag 10.4 -4.6 10.7 -2.1", "drag 9.6 -4.5 9.6 -2.6", "wait 0.5");
        h.Run("drag 11.8 -4 10.7 -4 1", "wait 0.5");       // carried with the mouth over the apple, set down below it
        Assert.NotNull(Get(h, "Apple"));
        h.Run("drag 10.7 -4.4 9.6 -4.4", "wait 0.5");      // set down with the mouth on the landed juice
        Assert.NotNull(Get(h, "Juice"));
        Assert.DoesNotContain("Leo eats", h.Log.ToString());
        Assert.DoesNotContain("Leo drinks", h.Log.ToString());

        h.Run("drag 9.6 -4.4 10.7 -4", "wait 0.5");        // set down with the mouth on the plate's apple
        Assert.Contains("Leo eats Apple(Clone)", h.Log.ToString());
        Assert.Null(Get(h, "Apple"));
    }
}
