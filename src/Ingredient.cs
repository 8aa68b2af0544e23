using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[RequireComponent(typeof(Base))]
[RequireComponent(typeof(Animator))]
[RequireComponent(typeof(Collider2D))]
[RequireComponent(typeof(Rigidbody2D))]
[DisallowMultipleComponent]
public class Ingredient : MonoBehaviour
{
    // An ingredient can combine with another to produce 1 or more recipe products
    /*** FIELDS ***/
    [Tooltip("(Optional) The position where the RecipeProduct will be spawned")]
    [SerializeField]
    private Waypoint productSpawnPosition;

    /// <summary>
    /// Starts true in Awake. It is only cleared while a Draggable is attached, so an ingredient
    /// without one can always be combined onto.
    /// </summary>
    private bool canCombine;

    // references
    private Base _base;
    private Animator animator;
    private Draggable draggable; // may be null
    private Snappable snappable; // may be null
    private static readonly string OnCombineTrigger = "OnCombine";

    [Tooltip("Looked up in the RecipeBook")]
    public string ingredientName;

    [HideInInspector]
    public RecipeBook recipeBook;

    public bool printDebugLogs;
    /// <summary>
    /// Holds the trigger colliders overlapping right now. OnDraggedEnd reads it to find combine
    /// partners. Entries can point at destroyed objects, so readers must check each one.
    /// </summary>
    private HashSet<Collider2D> collidedWithList;

    /*** PROERTIES ***/
    public bool ShouldBeDestroyed { get; set; }

    /*** Unity Messages ***/
    private void Awake()
    {
        _base = GetComponent<Base>();
        animator = GetComponent<Animator>();
        draggable = GetComponent<Draggable>();
        snappable = GetComponent<Snappable>();

        // enable the ability to combine on awake
        canCombine = true;

        RegisterEventHandlers();
        collidedWithList = new HashSet<Collider2D>();
    }

    /*** PUBLIC METHODS ***/
    public void Animate()
    {
        if (animator)
        {
            animator.SetTrigger(OnCombineTrigger);
        }
        else
        {
            Debug.LogErrorFormat("{0}: This looks like it's an old prefab. No animator found.", name);
        }
    }

    /*** PRIVATE METHODS ***/
    private bool Combine(Ingredient otherIngredient)
    {
        // A null or empty result means this pair has no recipe. Nothing is flagged or animated in
        // that case, and Combine returns false.
        HashSet<GameObject> products = recipeBook.GetProductsAsGameObjects(this, otherIngredient);
        if (products != null && products.Count > 0)
        {
            // set the flag for destorying each ingredient after the animation
            ShouldBeDestroyed = true;
            otherIngredient.ShouldBeDestroyed = true;

            // flag to distinguish whether or not recipe products should
            // automatically set their sorting order when they are instantiated
            bool shouldAutomaticallySortProduct = IsAutoSortingZIndex() && otherIngredient.IsAutoSortingZIndex();

            // trigger the animation sequence and cleanup steps
            Animate();
            otherIngredient.Animate();

            // spawn the products
            foreach (GameObject product in products)
            {
                // A product is matched to an ingredient by prefab name. A recipe that yields one
                // of its own inputs keeps that ingredient alive instead of spawning a copy.
                if (product.name.Equals(ingredientName))
                {
                    // the recipe product is the current ingredient
                    // prevent it from being destroyed
                    ShouldBeDestroyed = false;
                    continue;
                }

                if (product.name.Equals(otherIngredient.ingredientName))
                {
                    // the recipe product is the other ingredient
                    // prevent it from being destroyed
                    otherIngredient.ShouldBeDestroyed = false;
                    continue;
                }

                // spawn the product
                Vector3 spawnPosition;
                // Spawn position priority: this ingredient's waypoint, then the other's, then this
                // transform.
                Waypoint itsProductSpawnPosition = otherIngredient.GetProductSpawnPosition();

                if (productSpawnPosition != null) // first check if the current ingredient has a spawn position
                {
                    spawnPosition = productSpawnPosition.GetPosition();
                }
                else if (itsProductSpawnPosition != null) // then check if the other ingredient has one
                {
                    spawnPosition = itsProductSpawnPosition.GetPosition();
                }
                else // else default to the current ingredient's position
                {
                    spawnPosition = transform.position;
                }

                // if the z-index is being ignored, then the lowest z-index should be used to spawn the product
                // this will appear in the foreground
                if (shouldAutomaticallySortProduct)
                {
                    // Lower z draws in front. For example, ingredients at z 2.0 and 1.5 put the
                    // product at 1.49, just ahead of both.
                    spawnPosition.z = Mathf.Min(GetZIndex(), otherIngredient.GetZIndex()) - .01f;
                }
                else
                {
                    spawnPosition.z = product.transform.position.z;
                }

                GameObject productObj = Instantiate(product, spawnPosition, Quaternion.identity);
                RecipeProduct productComponent = productObj.GetComponent<RecipeProduct>();
                if (!productComponent)
                {
                    productComponent = productObj.AddComponent<RecipeProduct>();
                }
                productComponent.Created(shouldAutomaticallySortProduct);
            }

            // These run before DestroyIngredient. Combining is blocked for one frame, so the
            // partner cannot start a second combine with this pair in the same frame.
            DisableAndResetCombineAbility();
            otherIngredient.DisableAndResetCombineAbility();
            // Both are destroyed now, unless a product matched their name. ShouldBeDestroyed is
            // still true at this point, so destruction does not wait for the animation.
            otherIngredient.DestroyIngredient();
            DestroyIngredient();
            return true;
        }

        return false;
    }

    /*** Event Handlers ***/
    private void OnTriggerEnter2D(Collider2D collision)
    {
        collidedWithList.Add(collision);
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        collidedWithList.Remove(collision);
    }

    /// <summary>
    /// Runs when a drag ends. It tries overlapping ingredients from lowest z (frontmost) back, and
    /// stops at the first successful combine. shouldFall is not changed here.
    /// </summary>
    private void OnDraggedEnd(ref bool shouldFall)
    {
        List<Ingredient> ingredients = new List<Ingredient>();
        foreach (Collider2D collider in collidedWithList)
        {
            if (collider)
            {
                ingredients.Add(collider.GetComponent<Ingredient>());
            }
        }

        // clean up the list
        ingredients = ingredients.OfType<Ingredient>().ToList();
        ingredients = ingredients.OrderBy(i => i.transform.position.z).ToList();

        // go through the list one by one until one is combined
        int index = 0;
        bool hasCombined = false;
        Ingredient other;

        while (!hasCombined && index < ingredients.Count)
        {
            other = ingredients[index];
            if (other.CanCombine())
            {
                hasCombined = Combine(other);
            }
            ++index;
        }
    }

    /*** PUBLIC METHODS ***/
    public string GetName()
    {
        return _base.GetName();
    }

    public float GetZIndex()
    {
        return _base.TargetPosition.z;
    }

    private void EnableCombineAbility()
    {
        if (printDebugLogs)
        {
            Debug.Log(ingredientName + " can combine");
        }
        canCombine = true;
    }

    private void DisableCombineAbility()
    {
        if (printDebugLogs)
        {
            Debug.Log(ingredientName + " cannot combine");
        }
        // Without a Draggable the flag is never cleared, so static ingredients always accept
        // combines.
        if (draggable)
        {
            canCombine = false;
        }
    }

    private void DisableAndResetCombineAbility()
    {
        // Nothing happens if combining is already disabled, so a disabled ingredient is not
        // re-enabled a frame later.
        if (canCombine)
        {
            StartCoroutine(DisableAndResetHelper());
        }
    }

    private System.Collections.IEnumerator DisableAndResetHelper()
    {
        DisableCombineAbility();
        yield return null; // wait for the next frame
        EnableCombineAbility();
    }

    public bool CanCombine()
    {
        return canCombine;
    }

    /// <summary>
    /// Does nothing unless ShouldBeDestroyed was set by Combine and not cleared because a product
    /// matched this ingredient.
    /// </summary>
    public void DestroyIngredient()
    {
        if (ShouldBeDestroyed)
        {
            Destroy(gameObject); // called after animation completion
        }
    }

    private void OnDestroy()
    {
        DeregisterEventHandlers();
    }

    private void RegisterEventHandlers()
    {
        // Handlers are wired only for components found in Awake. Adding a Draggable or Snappable
        // later will not hook them up.
        if (draggable)
        {
            draggable.OnPickedUpEvent += DisableCombineAbility;
            draggable.OnDraggedEndEvent += OnDraggedEnd;
            draggable.OnDroppedEvent += EnableCombineAbility;
        }

        if (snappable)
        {
            snappable.OnSnappedEvent += DisableCombineAbility;
        }
    }

    private void DeregisterEventHandlers()
    {
        if (draggable)
        {
            draggable.OnPickedUpEvent -= DisableCombineAbility;
            draggable.OnDraggedEndEvent -= OnDraggedEnd;
            draggable.OnDroppedEvent -= EnableCombineAbility;
        }

        if (snappable)
        {
            snappable.OnSnappedEvent -= DisableCombineAbility;
        }
    }

    public Waypoint GetProductSpawnPosition()
    {
        return productSpawnPosition;
    }

    public bool IsAutoSortingZIndex()
    {
        return _base.IsAutoSortingZIndex();
    }
}
