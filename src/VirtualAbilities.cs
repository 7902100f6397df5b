using UnityEngine;

/// <summary>
/// Virtual class that fuctions as a way of dividing different type of abilities for the player
/// Functions in this classes serves as a prepers functions
/// Child classes should have an implementation of each function
/// </summary>
public class VirtualAbilities : MonoBehaviour
{
	public virtual float firstAbilityCoolDown() {
        return 0f;
    }
    
	public virtual float secondAbilityCoolDown() {
        return 0f;
    }

    /// function for creation of the ability
    public virtual void startFunction() { }
    /// <summary>
    /// Public and virtual so a subclass can override it; Unity calls it every frame on the live
    /// ability.
    /// </summary>
    public virtual void Update() { }

    /// function for destructiong of the ability
    public virtual void endFunction() { }
    
    /// function that is called when the player chooses to use his ability

	public virtual void firstAbility () { }

	public virtual void secondAbility () { }

	public virtual void firstAbilityRedy () { }

	public virtual void secondAbilityRedy () { }
    // Change scale in direction
    protected void ScaleOnlyThis (Vector3 newScale, Vector3 direction = new Vector3()) {
		// With the default zero direction the offset stays zero, so the object only rescales in
		// place.
		direction.Normalize();

		Vector3 offset = direction * Mathf.Abs(Vector3.Dot(newScale - transform.localScale, direction)) / 2.0f;

		transform.position += offset;

		// Requires at least one child. It is detached while the scale changes so its own world
		// scale is unaffected, then reattached as the first child so later calls find it again.
		Transform temp = transform.GetChild (0);
		temp.parent = null;
		transform.localScale = newScale;
		temp.SetParent (transform);
		temp.SetAsFirstSibling ();
	}
}
