/*
 * Lets the player browse a fixed array of carts in a menu, with one instantiated preview under
 * CartSpawnPoint at a time. currentCartIndex is the shared state. ShowCarsChooser and
 * SelectCurrentCarByScenario set it from a scenario, the arrow callbacks step it with wrap-around
 * through ChangeCar, and GetCurrentCartItemValues copies the chosen cart's settings out. ShowCar
 * owns the single preview instance and destroys the previous one before it creates a new one.
 * While the arrows are hidden, every arrow callback returns at once.
 */
using UnityEngine;
using TMPro;

public class CartChooser : MonoBehaviour
{
    public GameObject CartSpawnPoint;

    public VRInteractiveItem RightArrow;
    public VRInteractiveItem LeftArrow;
    public Animator RightArrowAnimator;
    public Animator LeftArrowAnimator;

    public bool IsChristmasFirst;

    public CartItem[] Carts;

    private int currentCartIndex;

	private GameObject cartInstance;

    private ScenarioChooser scenarioChooser;

    private bool IsHideArrows;

    private void Start()
	{
		RightArrow.OnClick += RightArrow_OnClick;
		RightArrow.OnOver += RightArrow_OnOver;
		RightArrow.OnOut += RightArrow_OnOut;

		LeftArrow.OnClick += LeftArrow_OnClick;
        LeftArrow.OnOver  += LeftArrow_OnOver;
        LeftArrow.OnOut  += LeftArrow_OnOut; 

        // scenarioChooser may be null; every use checks for that.
        scenarioChooser = FindObjectOfType<ScenarioChooser>();
    }

    /// <summary>
    /// Picks the first cart whose original scenario SKU matches and falls back to index 0. A bundle
    /// scenario skips every cart, so bundles always select cart 0.
    /// </summary>
    public void SelectCurrentCarByScenario(Scenario scenario)
    {
		int desiredCart = 0;

		for (int g = 0; g < Carts.Length; g++) {
            if (scenario.IsBundle) { continue; }

			if (scenario.SKU == Carts[g].OriginalScenario.SKU) {
				desiredCart = g;
				break;
			}
		}

        currentCartIndex = desiredCart;
    }

	public GameObject GetCurrentCart()
	{
		return Carts[currentCartIndex].CartPrefabMenu;
	}

	public CartItem GetCurrentCartItem()
	{
		return Carts[currentCartIndex];
	}

	/// <summary>
	/// Returns the first cart with a matching SKU, or null when none matches.
	/// </summary>
	public CartItem GetCartItemBySKU(string SKU)
	{
		for (int g = 0; g < Carts.Length; g++) {
            if (Carts[g].OriginalScenario.SKU == SKU) {
				return Carts[g];
			}
		}

		return null;
	}
	#region Show Hide Arrows
	public void ShowArrows()
	{
        Debug.Log("ShowArrows");
        IsHideArrows = false;
		RightArrowAnimator.gameObject.SetActive(true);
		LeftArrowAnimator.gameObject.SetActive(true);
	}

	public void HideArrows()
	{
		Debug.Log("HideArrows");
        IsHideArrows = true;
		RightArrowAnimator.gameObject.SetActive(false);
        LeftArrowAnimator.gameObject.SetActive(false);
	}
	#endregion

	/// <summary>
	/// Unlike SelectCurrentCarByScenario, a miss here leaves currentCartIndex unchanged, so the
	/// cart shown last is shown again.
	/// </summary>
	public void ShowCarsChooser(string scenarioSKU)
	{
		Debug.Log("[SHOWCARSCHOOSER] ShowCarsChooser");

		if (cartInstance != null) {
			Debug.Log("DELETE CARS");
			Destroy(cartInstance);
			cartInstance = null;
		}

        for (int g = 0; g < Carts.Length; g++)
        {
            // For the three listed SKUs with IsChristmasFirst set, non-Christmas carts are skipped
            // before the SKU test, so the first Christmas cart wins. If no Christmas cart exists,
            // the index stays as it was.
            if (IsChristmasFirst == true)
            {
                if (scenarioSKU == "ROCK_FALLS" || scenarioSKU == "ARMAGEDDON" || scenarioSKU == "791872")
                {
                    if (Carts[g].IsChristmas == true)
                    {
                        currentCartIndex = g;
                        Debug.Log("[SHOWCARSCHOOSER] IsChristmasFirst currentCartIndex = " + currentCartIndex);
                        break;
                    }
                    else
                    {
                        continue;
                    }
                }
            }

            if (Carts[g].OriginalScenario != null && Carts[g].OriginalScenario.SKU == scenarioSKU)
            {
                currentCartIndex = g;
                break;
            }
        }

        // The chooser preview is never a bundle here, so the cart is parented under CartSpawnPoint
        // and no discount label is written.
        ShowCar(Carts[currentCartIndex].CartPrefabMenu, false, 0.0f);
    }

    /// <summary>
    /// The index wraps at both ends: with three carts, next from index 2 gives 0 and previous from
    /// index 0 gives 2. Any other move adds or subtracts one.
    /// </summary>
    public void ChangeCar(bool next)
	{
		int assignedIndex = currentCartIndex;
		if (next && currentCartIndex + 1 == Carts.Length) {
			assignedIndex = 0;
		}
		else if (!next && currentCartIndex == 0) {
			assignedIndex = Carts.Length - 1;
		}
		else {
			assignedIndex = next ? currentCartIndex + 1 : currentCartIndex - 1;
		}

		currentCartIndex = assignedIndex;

		ShowCar(Carts[currentCartIndex].CartPrefabMenu);

		// Only arrow-driven changes update the chooser's select button; ShowCarsChooser does not
		// call it.
		if (scenarioChooser != null) {
			scenarioChooser.ShowSelectCarButton(Carts[currentCartIndex].OriginalScenario);
		}
	}

	public void HideCar()
	{
		if (cartInstance != null) {
			Destroy(cartInstance);
		}

		cartInstance = null;
	}

    /// <summary>
    /// The existing preview is destroyed first, so a null cart leaves nothing shown rather than the
    /// old cart.
    /// </summary>
    public void ShowCar(GameObject cart, bool isBundle = false, float salesDiscount = 0.0f)
	{
		if (cartInstance != null) {
			Destroy(cartInstance);
			cartInstance = null;
		}
        
		if (cart == null) {
			Debug.Log("[ShowCar] Cart is NULL");
			return;
		}

		// Bundles are parented one level above CartSpawnPoint. The zeroed local rotation and
		// position then place the preview at that parent's origin.
		cartInstance = Instantiate(cart, Vector3.zero, Quaternion.identity, !isBundle ? CartSpawnPoint.transform : CartSpawnPoint.transform.parent) as GameObject;
		cartInstance.transform.localEulerAngles = Vector3.zero;
		cartInstance.transform.localPosition = Vector3.zero;

        if (isBundle)
        {
            // Example: a salesDiscount of 25.4 gives "25% Off". Zero or a negative value shows the
            // localized ALREADY_BOUGHT text instead, and only exactly zero also drops the font
            // size to 10.
            string salesText = salesDiscount > 0 ? string.Format("{0:0}% Off", salesDiscount) : Language.Get("ALREADY_BOUGHT");

			TextMeshPro percentDiscountTxt = cartInstance.GetComponentInChildren<TextMeshPro>();
            if (percentDiscountTxt)
            {
                percentDiscountTxt.text = salesText;
                if (salesDiscount == 0)
                {
                    percentDiscountTxt.fontSize = 10;
                }
            }
        }
	}

	public CartItem GetCurrentCartItemValues()
	{
		CartItem SelectedItemOptions = GetCurrentCartItem();

		// Reuses one CartItem component on the GameController object, so every call overwrites and
		// returns the same instance. IsChristmas is not copied onto it.
		CartItem item = GameController.Instance.gameObject.GetComponent<CartItem>();
		if (item == null) {
			item = GameController.Instance.gameObject.AddComponent<CartItem>();
		}

		item.MaxForceX = SelectedItemOptions.MaxForceX;
		item.MaxForceY = SelectedItemOptions.MaxForceY;
		item.MaxAccelerationForce = SelectedItemOptions.MaxAccelerationForce;
		item.MaxDesaccelerationForce = SelectedItemOptions.MaxDesaccelerationForce;
		item.MinSecsOfAcceleration = SelectedItemOptions.MinSecsOfAcceleration;
		item.MinSecsOfDesacceleration = SelectedItemOptions.MinSecsOfDesacceleration;
		item.MaxTargetSpeed = SelectedItemOptions.MaxTargetSpeed;
        item.CartPrefabMenu = SelectedItemOptions.CartPrefabMenu;
		item.CartPrefabScenario = SelectedItemOptions.CartPrefabScenario;
		item.CartPrefabOriginalScenario = SelectedItemOptions.CartPrefabOriginalScenario;
        item.OriginalScenario = SelectedItemOptions.OriginalScenario;

		return item;
	}

    #region LeftArrow Callbacks
    public void LeftArrow_OnOut()
    {
        if(IsHideArrows) { return; } 
        LeftArrowAnimator.SetTrigger("Out");
    }

    /// <summary>
    /// Passes the arrow's world position to the scenario chooser's HandleOver, but only when Start
    /// found a chooser.
    /// </summary>
    public void LeftArrow_OnOver()
    {
        if (IsHideArrows) { return; }
        LeftArrowAnimator.SetTrigger("Over");

        if (scenarioChooser != null)
        {
            scenarioChooser.HandleOver(LeftArrow.gameObject.transform.position);
        }
    }

    public void LeftArrow_OnClick()
    {
        if (IsHideArrows) { return; }
        ChangeCar(false);
    }
    #endregion

    #region RightArrow Callbacks
    public void RightArrow_OnOut()
    {
        if (IsHideArrows) { return; }
        RightArrowAnimator.SetTrigger("Out");
    }

    public void RightArrow_OnOver()
    {
        if (IsHideArrows) { return; }
        RightArrowAnimator.SetTrigger("Over");

        if (scenarioChooser != null)
        {
            scenarioChooser.HandleOver(RightArrow.gameObject.transform.position);
        }
    }

    public void RightArrow_OnClick()
    {
        if (IsHideArrows) { return; }
        ChangeCar(true);
    }
    #endregion
}
