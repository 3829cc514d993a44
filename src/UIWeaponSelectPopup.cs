/*
 * Builds a paged weapon grid inside a snapping scroll view, grouped by tier with the unarmed entry
 * at the front of the first Tier1 page. The player can equip a weapon or fill three trade slots,
 * either by dragging or with controller buttons. Grid items and drag/drop handlers call back into
 * the public OnDrag, OnDrop, OnItemSelected and OnItemEquipped methods, which keep _itemsForTrade
 * in step with the slots and recolour the slot connectors through RefreshConnectors. Completing a
 * full trade asks the game model for a reward, shows it in the reward reveal popup and leaves
 * Idle; Update then waits for the reveal and the popup to finish before clearing the slots and
 * returning to Idle. HasFocus blocks input while another popup is open or the state is not Idle.
 */
using GameState.UIModels;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using GameState.Models;
using AnalyticsClient;
using GameState;
using TMPro;
using Config;
using CrateLoot;

public class UIWeaponSelectPopup : UIPopup 
{ 
	/// <summary>
	/// Only Idle accepts input; the two RewardReveal states are entered after a trade and advanced
	/// from Update.
	/// </summary>
	public enum State
    {
		Idle,
		RewardReveal_WaitForReveal,
		RewardReveal_WaitForComplete
	};

	public ControllerNavigation _controllerNavigation;

	/// <summary>
	/// Initialize parents one trade item prefab under each locator and stores it in _tradeItems at
	/// the same index.
	/// </summary>
	public GameObject[] _tradeItemLocators = new GameObject[ 3 ]; //Used as locators to spawn trade items

	/// <summary>
	/// RefreshConnectors tints element 0 from slots 0 and 1, element 1 from slots 1 and 2, and
	/// element 2 from whether all three slots are filled.
	/// </summary>
	public Image[] _tradeItemConnectors = new Image[ 3 ]; //Used for tinting

	public UIScrollRectSnap _weaponSelectScrollViewScrollRectSnap;

	public GameObject _weaponSelectAlbumCoverItemPrefab;
	public GameObject _weaponGridItemPrefab;
	public GameObject _itemSelectParticleEffectPrefab;
	public GameObject _itemSelectTradeParticleEffectPrefab;

	public Button _backButton;
	public Button _buyWeaponPackButton;

	public UIButton _completeTradeButton;

	public GameObject _weaponSelectTradeItemPrefab;
	/// <summary>
	/// A slot counts as filled when its _draggedItem is set.
	/// </summary>
	private UIWeaponSelectTradeItem[] _tradeItems = new UIWeaponSelectTradeItem[ 3 ];

	/// <summary>
	/// Filled slots in the order they were filled, so OnCancel can remove the newest; a trade can
	/// complete only when this count equals _tradeItems.Length.
	/// </summary>
	private List<UIWeaponSelectTradeItem> _itemsForTrade = new List<UIWeaponSelectTradeItem>();

	/// <summary>
	/// Every spawned grid item across all pages in page order; used to find an item by weapon model
	/// and to count owned weapons per tier.
	/// </summary>
	private List<UIWeaponSelectGridItem> _uiWeaponSelectGridItems = new List<UIWeaponSelectGridItem>();
	public int _itemCountPerPage;

	public float _testItemScale;
	public float _selectedItemRotationSpeed;

	public Color _tier1Color;
	public Color _tier2Color;
	public Color _tier3Color;

	/// <summary>
	/// SpawnWeaponGridItems looks up every WeaponTier value here, so each tier needs an entry added
	/// in Initialize.
	/// </summary>
	public Dictionary<WeaponTier, Color> _tierColorDictionary = new Dictionary<WeaponTier, Color>();

	public Color _connectorActiveColor;

	public Color _tradeDragActiveColor;
	public Color _tradeDragActiveConnectorActiveColor;
	public Color _tradeDragInactiveColor;

	public Color _noWeaponSelectedColor;
	public Color _noWeaponUnselectedColor;
	public Color _itemCountSelectedColor;
	public Color _itemCountUnselectedColor;
	public Color _itemCountBackStackSelectedColor;

	public GameObject _dragToTradeActive;
	public GameObject _dragToTradeInactive;
	public Image _dragToTradeBoarder;
	public Image _tradeGlyph;
	public TextMeshProUGUI _dragToTradeText;
	public TextMeshProUGUI _tradeTextGamepad;
	public TextMeshProUGUI _tradeText;

	/// <summary>
	/// Grid item of the equipped weapon, as opposed to _selectedItem, which is the
	/// button-navigation highlight.
	/// </summary>
	private UIWeaponSelectGridItem _selectedUIWeaponSelectGridItem;

	/// <summary>
	/// Equipped in place of the current weapon when OnItemEquipped is called for the item that is
	/// already equipped.
	/// </summary>
	private UIWeaponSelectGridItem _unarmedItem;

	public Material _lockedMaterial;
	public Material _zeroItemCountMaterial;

	public bool _showItemWhenLocked;
	public bool _showLockWhenLocked;

	public float _draggedItemZOffset;
	public float _dragSizeScale;

	public string _weaponselectAutoPopupLocId;
	public UIMotherMessagePopup.Emote _weaponselectAutoPopupEmote;

	public string _weaponSelectOkLocId;
	public UIMotherMessagePopup.Emote _weaponSelectOkEmote;

	public string _weaponCountMarkerLocId;
	public string _weaponCountMarkerTranslated;

	public AudioClip _audioClip_ItemAddedToTrade;
	public AudioClip _audioClip_ItemRemovedFromTrade;
	public AudioClip _audioClip_ItemTradeTriggered;

	public string _disabledInWeaponSelectTag = "DisableInWeaponSelect";

	private State _state = State.Idle;
	private bool _seenWeaponSelectAutoPopupMessage = false;

	/// <summary>
	/// True between OnDrag and OnDrop; makes RefreshConnectors use the active drag colours.
	/// </summary>
	private bool _dragInProgress = false;

	public float angleThresholdForSwipe;

	/// <summary>
	/// Seconds, counted from the first item added to an empty trade, within which filling every
	/// slot reports the ThreeFingerDiscount achievement.
	/// </summary>
	public float _maxSecondsForThreeFingerDiscount;
	private float _timeOfFirstItemAddedToTrade;

	public override void Initialize()
	{
		_weaponSelectScrollViewScrollRectSnap.Initialize();

		_backButton.onClick.AddListener( OnBackButtonClick );
		_buyWeaponPackButton.onClick.AddListener( OnBuyWeaponPackButtonClick );
		_completeTradeButton.onClick.AddListener( OnCompleteTradeButtonClick );

		// Dictionary.Add throws on a duplicate key, so calling Initialize a second time on the
		// same instance throws here.
		_tierColorDictionary.Add( WeaponTier.Tier1, _tier1Color );
		_tierColorDictionary.Add( WeaponTier.Tier2, _tier2Color );
		_tierColorDictionary.Add( WeaponTier.Tier3, _tier3Color );

		for( int i = 0; i < _tradeItemLocators.Length; i++ )
		{
			GameObject item = Instantiate( _weaponSelectTradeItemPrefab );
			item.transform.SetParent( _tradeItemLocators[ i ].transform );
			item.transform.localPosition = Vector3.zero;
			item.transform.localRotation = Quaternion.identity;
			item.transform.localScale = Vector3.one;

			_tradeItems[ i ] = item.GetComponent<UIWeaponSelectTradeItem>();
		}

		// Grid items and pages are spawned before the selection-change handler is hooked up and
		// the default page selected, because OnSelectedAlbumCoverItemChanged indexes the scroll
		// view's items.
		SpawnWeaponGridItems();

		_weaponSelectScrollViewScrollRectSnap._onSelectedItemChanged += OnSelectedAlbumCoverItemChanged;

		_weaponSelectScrollViewScrollRectSnap.SelectDefault();

		RefreshConnectors();

		if( GameStateBehaviour.Instance.DisablePurchaseInterfaces )
		{
			_buyWeaponPackButton.gameObject.SetActive( false );
		}

		_weaponCountMarkerTranslated = LocalizationManager.Instance.Translate( UIManager._instance._weaponSelectPopup._weaponCountMarkerLocId );

		// Re-marks the equipped grid item whenever the manager reports a weapon change.
		UIManager._instance._onWeaponChangedEvent += OnWeaponChanged;
	}

	/// <summary>
	/// Each time the popup is shown, it may queue the hint message, marks the current weapon as
	/// equipped, scrolls to its page and highlights the controller selection.
	/// </summary>
	protected override void OnEnable()
	{
		base.OnEnable();

		MaybeShowAutoPopupMessage();

		EquipWeapon( GameStateBehaviour.Instance.UIGameModel.CurrentWeapon );

		ShowWeaponPage( GameStateBehaviour.Instance.UIGameModel.CurrentWeapon );

		_controllerNavigation.HighlightSelected();
	}
	
	protected override void OnDisable()
    {
		base.OnDisable();

		// Clears any partly built trade so the slots start empty the next time the popup opens.
		ResetTrade();
    }

	private bool HasFocus()
    {
		if( !IsEnabled() ) { return false; }

		//Don't respond if other popups have focus
		if( UIManager._instance._buyWeaponPacksPopup.IsEnabled() ) { return false; }
		if( UIManager._instance._motherMessagePopup.IsShowingMessage() ) { return false; }
		if( UIManager._instance._controllerDisconnectPopup.IsEnabled() ) { return false; }
		if( UIManager._instance._genericPopup.IsEnabled() ) { return false; }

		// Input is also blocked during either reward reveal state.
		if( _state != State.Idle ) { return false; }

		return true;
	}

	/// <summary>
	/// With items in the trade, the most recently filled slot is emptied. For example, if slots 2
	/// and then 0 were filled, Cancel empties slot 0 first. With an empty trade, Cancel closes the
	/// popup.
	/// </summary>
	private void OnCancel()
    {
		if( !HasFocus() ) { return; }

		if( _itemsForTrade.Count > 0 )
        {
			_itemsForTrade[ _itemsForTrade.Count - 1 ]._draggedItem._weaponSelectGridItem.OnRemoveFromTrade();
			RemoveItemFromTrade( _itemsForTrade[ _itemsForTrade.Count - 1 ], true );
			RefreshConnectors();
        }
		else
        {
			OnBackButtonClick();
		}
	}

	/// <summary>
	/// Set only while navigating with buttons; UpdateNavigation clears it when input switches to a
	/// pointer.
	/// </summary>
	private UIWeaponSelectGridItem _selectedItem;

	/// <summary>
	/// Runs a drag without a pointer: it starts a drag on the highlighted item, targets the first
	/// empty slot and ends the drag, so the normal OnDrag/OnDrop path fills the slot. When every
	/// slot is already filled, the same button completes the trade instead.
	/// </summary>
	private void OnSelectItemForTrade()
    {
		if( !HasFocus() ) { return; }

		//Only let the user add to trade when they are using buttons
		if( _selectedItem == null ) { return; }    

		if( _itemsForTrade.Count == _tradeItems.Length )
        {
			OnCompleteTradeButtonClick();
			return;
        }

		if( !_selectedItem.CanTrade() )
        {
			UIManager.PlaySelectFail();
			return;
        }

		UIManager.PlayButtonClick();

		UIWeaponSelectDragHandler dragHandler = _selectedItem._dragHandler.StartDrag();

		if( dragHandler == null )
        {
			UIManager.PlaySelectFail();
			return;
        }

		UIWeaponSelectTradeItem emptyTradeItem = UIManager._instance._weaponSelectPopup.GetFirstEmptyTradeItem();

		if( emptyTradeItem != null )
        {
			dragHandler._dropHandler = emptyTradeItem._dropHandler;
			dragHandler._foundDropTarget = true;
		}

		_selectedItem._dragHandler.OnDragComplete();
	}

	private void OnEquipItem()
    {
		if( !HasFocus() ) { return; }

		//Only let the user equip when they are using buttons
		if( _selectedItem == null ) { return; }

		if( !_selectedItem.CanEquip() )
        {
			UIManager.PlayButtonClickFailed();
			return;
        }

		UIManager.PlayButtonClick();

		_selectedItem.OnEquipButtonClick();
	}

	private void OnNavigateTabLeft()
	{
		if( !HasFocus() ) { return; }

		_weaponSelectScrollViewScrollRectSnap.OnPreviousButtonClicked();
	}

	private void OnNavigateTabRight()
	{
		if( !HasFocus() ) { return; }

		_weaponSelectScrollViewScrollRectSnap.OnNextButtonClicked();
	}

	/// <summary>
	/// Marks each grid item whose model equals the weapon as equipped and records it in
	/// _selectedUIWeaponSelectGridItem; every other item is unequipped.
	/// </summary>
	private void EquipWeapon( WeaponUIModel weapon )
    {
		foreach( UIWeaponSelectGridItem item in _uiWeaponSelectGridItems )
        {
			if( weapon == item._weaponUIModel )
            {
				_selectedUIWeaponSelectGridItem = item;
				item.Equip( true );
            }
			else
            {
				item.Equip( false );
            }
        }
    }

	/// <summary>
	/// Finds the grid item for the weapon and then the scroll view index of its page. It selects
	/// that page and also stores the index as the default selection.
	/// </summary>
	private void ShowWeaponPage( WeaponUIModel weapon )
    {
		UIWeaponSelectGridItem item = null;

		foreach( UIWeaponSelectGridItem weaponGridItem in _uiWeaponSelectGridItems )
        {
			if( weapon == weaponGridItem._weaponUIModel )
            {
				item = weaponGridItem;
            }
        }

		for( int i = 0; i < _weaponSelectScrollViewScrollRectSnap.Items.Length; i++ )
        {
			UIAlbumCoverItem uiAlbumCoverItem = _weaponSelectScrollViewScrollRectSnap.Items[ i ];

			if( uiAlbumCoverItem == item._albumCoverItem )
            {
				_weaponSelectScrollViewScrollRectSnap._defaultIndex = i;
				_weaponSelectScrollViewScrollRectSnap.SelectItem( i, true );
			}
        }
    }

	/// <summary>
	/// Shows the auto-trade hint at most once. A null flag means it was never set. The flag is set
	/// only when the player can actually trade, so the hint stays pending until three weapons of
	/// one tier are owned.
	/// </summary>
	private void MaybeShowAutoPopupMessage()
    {
		bool? seenMotherMessage = GameStateBehaviour.Instance.UIGameModel.GetFlag( GameUIModel.SerializableFlag.HasSeen_MotherMessage_WeaponSelect_AutoTrade.ToString() );

		if( seenMotherMessage != null && seenMotherMessage.Value )
        {
			return;
        }

		bool playerHasWeaponsToTrade = CanTrade();

		if( playerHasWeaponsToTrade )
        {
			GameStateBehaviour.Instance.UIGameModel.SetFlag( GameUIModel.SerializableFlag.HasSeen_MotherMessage_WeaponSelect_AutoTrade.ToString(), true );
			UIManager._instance._motherMessagePopup.QueueMessage( _weaponselectAutoPopupLocId, _weaponselectAutoPopupEmote, _weaponSelectOkLocId, _weaponSelectOkEmote, true, null );
		}
    }
    /// <summary>
    /// The switch between pointer and button input is tracked before the focus check, so it is kept
    /// up to date while other popups are open or a reward is being revealed. Returning to buttons
    /// puts the controller selection back on the equipped item.
    /// </summary>
    private void UpdateNavigation()
    {
		if( _selectedItem && !InputManager._instance.IsButtonNavigation() )
        {
			_selectedItem.Select( false );
			_selectedItem = null;
        }
        else if( _selectedItem == null && InputManager._instance.IsButtonNavigation() )
        {
			_controllerNavigation._defaultSelection = _selectedUIWeaponSelectGridItem._button;
			_controllerNavigation.Selection = _selectedUIWeaponSelectGridItem._button;
        }

		if( !HasFocus() ) { return; }

		// Controller navigation only runs once the scroll view has settled on a page.
		if( _weaponSelectScrollViewScrollRectSnap.HasRecentered )
        {
			_controllerNavigation.Update();
		}

		// The else-if allows only one tab move per frame, with left taking priority.
		if( InputManager._instance.GetActionRepeating( InputManager.Action.Navigate_TabLeft ) )
        {
			OnNavigateTabLeft();
		}
		else if( InputManager._instance.GetActionRepeating( InputManager.Action.Navigate_TabRight ) )
        {
			OnNavigateTabRight();
		}

		if( InputManager._instance.GetActionDown( InputManager.Action.Cancel ) )
		{
			OnCancel();
		}

		if( InputManager._instance.GetActionDown( InputManager.Action.WeaponSelect_WeaponCrate ) )
		{
			OnBuyWeaponPackButtonClick();
		}

		if( InputManager._instance.GetActionDown( InputManager.Action.WeaponSelect_Equip ) )
		{
			OnEquipItem();
		}

		if( InputManager._instance.GetActionDown( InputManager.Action.WeaponSelect_SelectForTrade ) )
		{
			OnSelectItemForTrade();
		}
	}

	public UIWeaponSelectAlbumCoverItem SelectedAlbumCoverItem => _weaponSelectScrollViewScrollRectSnap.SelectedItem as UIWeaponSelectAlbumCoverItem;

	// Update is called once per frame
	void Update()
    {
		// Navigation input is read every frame; the state machine only does work after a trade.
		UpdateNavigation();

        switch( _state )
        {
			case State.Idle:
				break;
			case State.RewardReveal_WaitForReveal:
				UpdateState_RewardReveal_WaitForReveal();
				break;
			case State.RewardReveal_WaitForComplete:
				UpdateState_RewardReveal_WaitForComplete();
				break;
        }
    }

	private void UpdateState_RewardReveal_WaitForReveal()
    {
		// Waits until every reward item has been revealed, then clears the slots (their weapons
		// get OnItemTraded) and scrolls to the reward's page.
		if( UIManager._instance._rewardRevealPopup.GetRemainingLootItemsToReveal() > 0 ) { return; }

		ResetTrade();

		ShowWeaponPage( _tradeReward );

		SetState( State.RewardReveal_WaitForComplete );
	}

	private void UpdateState_RewardReveal_WaitForComplete()
    {
		// Returning to Idle once the reveal popup is complete lets HasFocus accept input again.
		if( !UIManager._instance._rewardRevealPopup.IsComplete() ) { return; }

		UIManager._instance._rewardRevealPopup.Hide();

		SetState( State.Idle );
	}

	private WeaponUIModel _tradeReward;

	/// <summary>
	/// Groups weapons by tier and spawns pages. The unarmed weapon is skipped in the loop and then
	/// inserted first in Tier1. Each tier gets ceil(count / _itemCountPerPage) pages, filled from
	/// the front of its list, and a tier with no weapons gets no page.
	/// </summary>
	private void SpawnWeaponGridItems()
    {
		Dictionary<WeaponTier, List<WeaponUIModel>> weaponArrangements = new Dictionary<WeaponTier, List<WeaponUIModel>>();

		// Enum.GetValues returns the tiers ordered by underlying value, which fixes the page order
		// in the scroll view.
		foreach( WeaponTier tier in System.Enum.GetValues( typeof( WeaponTier ) ) )
        {
			weaponArrangements.Add( tier, new List<WeaponUIModel>() );
		}

		foreach( WeaponUIModel weapon in GameStateBehaviour.Instance.UIGameModel.Weapons )
        {
			if( weapon == GameStateBehaviour.Instance.UIGameModel.UnarmedWeapon ) { continue; }

			weaponArrangements[ weapon.Tier ].Add( weapon );
        }

		weaponArrangements[ WeaponTier.Tier1 ].Insert( 0, GameStateBehaviour.Instance.UIGameModel.UnarmedWeapon );

		foreach( WeaponTier tier in System.Enum.GetValues( typeof( WeaponTier ) ) )
        {
			List<WeaponUIModel> weapons = weaponArrangements[ tier ];

			// Example: 7 Tier1 weapons including unarmed and 3 per page give ceil(7 / 3.0) = 3
			// pages holding 3, 3 and 1 items.
			int pageCount = Mathf.CeilToInt( (float) weapons.Count / _itemCountPerPage );
			Color color = _tierColorDictionary[ tier ];

			for( int i = 0; i < pageCount; i++ )
            {
				UIWeaponSelectAlbumCoverItem uiWeaponSelectAlbumCoverItem = SpawnWeaponSelectAlbumCoverItem();

				_weaponSelectScrollViewScrollRectSnap.AddItem( uiWeaponSelectAlbumCoverItem );
				uiWeaponSelectAlbumCoverItem._weaponTier = tier;

				UIWeaponSelectAlbumCoverGridDot uiWeaponSelectAlbumCoverGridDot = uiWeaponSelectAlbumCoverItem._uiAlbumCoverGridDot as UIWeaponSelectAlbumCoverGridDot;

				uiWeaponSelectAlbumCoverGridDot.Initialize( color );

				// Stops when the page is full or the tier's list is used up, so the last page of a
				// tier can be partial.
				for( int j = 0; j < _itemCountPerPage && weapons.Count > 0; j++ )
                {
					WeaponUIModel weapon = weapons[ 0 ];
					weapons.RemoveAt( 0 );

					UIWeaponSelectGridItem uiWeaponSelectGridItem = SpawnWeaponGridItem( weapon, uiWeaponSelectAlbumCoverItem );

					_uiWeaponSelectGridItems.Add( uiWeaponSelectGridItem );
					uiWeaponSelectAlbumCoverItem._gridItems.Add( uiWeaponSelectGridItem );

					if( weapon == GameStateBehaviour.Instance.UIGameModel.UnarmedWeapon )
                    {
						_unarmedItem = uiWeaponSelectGridItem;
                    }
				}
			}
        }
    }

	private UIWeaponSelectAlbumCoverItem SpawnWeaponSelectAlbumCoverItem()
    {
		GameObject item = Instantiate( _weaponSelectAlbumCoverItemPrefab );
		// Parenting under the scroll view content and resetting the local transform places the
		// page at the content origin with no inherited offset, rotation or scale.
		item.transform.SetParent( _weaponSelectScrollViewScrollRectSnap._contentsRoot.transform );
		item.transform.localPosition = Vector3.zero;
		item.transform.localRotation = Quaternion.identity;
		item.transform.localScale = Vector3.one;

		return item.GetComponent<UIWeaponSelectAlbumCoverItem>();
    }

	private UIWeaponSelectGridItem SpawnWeaponGridItem( WeaponUIModel weaponUIModel, UIWeaponSelectAlbumCoverItem uiWeaponSelectAlbumCoverItem )
    {
		GameObject item = Instantiate( _weaponGridItemPrefab  );
		// Naming the object after the weapon's Name_BabelID makes each grid item identifiable in
		// the hierarchy.
		item.name = weaponUIModel.Name_BabelID;
		item.transform.SetParent( uiWeaponSelectAlbumCoverItem._gridItemRoot.transform );
		item.transform.localPosition = Vector3.zero;
		item.transform.localRotation = Quaternion.identity;
		item.transform.localScale = Vector3.one;

		UIWeaponSelectGridItem uiWeaponSelectGridItem = item.GetComponent<UIWeaponSelectGridItem>();
		uiWeaponSelectGridItem.Initialize( weaponUIModel, uiWeaponSelectAlbumCoverItem );
		
		return uiWeaponSelectGridItem;
    }

	private void SetState( State state )
    {
		_state = state;
    }

	/// <summary>
	/// Reports the tier of the first-filled slot's weapon. With an empty trade it returns false,
	/// and Tier1 is only a placeholder for the out parameter.
	/// </summary>
	public bool GetTradeTier( out WeaponTier tier )
    {
		if( _itemsForTrade.Count > 0 )
        {
			tier = _itemsForTrade[ 0 ]._draggedItem._weaponSelectGridItem._weaponUIModel.Tier;
			return true;
        }
		else
        {
			tier = WeaponTier.Tier1;
			return false;
        }
    }

	/// <summary>
	/// The active look is used while a drag is in progress, or while the button-highlighted item
	/// can be traded. A connector lights only when both slots it joins are filled; with slots 0 and
	/// 2 filled but slot 1 empty, neither of the first two lights.
	/// </summary>
	private void RefreshConnectors()
    {
		bool tradeValid = _selectedItem != null && _selectedItem.CanTrade() && InputManager._instance.IsButtonNavigation();

		bool showActive = tradeValid || _dragInProgress;

		if( showActive )
        {
			_tradeItemConnectors[ 0 ].color = _tradeItems[ 0 ]._draggedItem && _tradeItems[ 1 ]._draggedItem ? _tradeDragActiveConnectorActiveColor : _tradeDragActiveColor;
			_tradeItemConnectors[ 1 ].color = _tradeItems[ 1 ]._draggedItem && _tradeItems[ 2 ]._draggedItem ? _tradeDragActiveConnectorActiveColor : _tradeDragActiveColor;
		}
        else
        {
			_tradeItemConnectors[ 0 ].color = _tradeItems[ 0 ]._draggedItem && _tradeItems[ 1 ]._draggedItem ? _connectorActiveColor : _tradeDragInactiveColor;
			_tradeItemConnectors[ 1 ].color = _tradeItems[ 1 ]._draggedItem && _tradeItems[ 2 ]._draggedItem ? _connectorActiveColor : _tradeDragInactiveColor;
		}

		bool canCompleteTrade = ( _tradeItems[ 0 ]._draggedItem && _tradeItems[ 1 ]._draggedItem && _tradeItems[ 2 ]._draggedItem );

        // In the active and incomplete case only the border changes colour; connector 2 is
        // recoloured only in the else branch.
        if ( showActive && !canCompleteTrade )
        {
			_dragToTradeBoarder.color = _tradeDragActiveColor;
		}
        else
        {
			Color dragBoarderColor = canCompleteTrade ? _connectorActiveColor : _tradeDragInactiveColor;
			_tradeItemConnectors[ 2 ].color = dragBoarderColor;
			_dragToTradeBoarder.color = dragBoarderColor;
		}

		// The trade glyph and both trade labels take the border's final colour.
		Color color = _dragToTradeBoarder.color;
		_tradeGlyph.color = color;
		_dragToTradeText.color = color;
		_tradeTextGamepad.color = color;
		_dragToTradeBoarder.color = color;

		foreach ( UIWeaponSelectTradeItem item in _tradeItems )
        {
			item.OnAnyDragStart();

			// Every slot's edges and background follow the active or inactive state, read from the
			// manager's popup instance.
			item._selectedEdge.color = showActive ? UIManager._instance._weaponSelectPopup._tradeDragActiveConnectorActiveColor : UIManager._instance._weaponSelectPopup._connectorActiveColor;
			color = showActive ? UIManager._instance._weaponSelectPopup._tradeDragActiveColor : UIManager._instance._weaponSelectPopup._tradeDragInactiveColor;
			item._background.color = color;
			item._unselectedEdge.color = color;
		}

		_tradeText.gameObject.SetActive( canCompleteTrade );
		_dragToTradeActive.SetActive( canCompleteTrade );
		_dragToTradeInactive.SetActive( !canCompleteTrade );

		_completeTradeButton.ForceReset();
	}

	/// <summary>
	/// Returns the lowest-index slot with no item, or null when all slots are filled.
	/// </summary>
	public UIWeaponSelectTradeItem GetFirstEmptyTradeItem()
    {
		foreach( UIWeaponSelectTradeItem tradeItem in _tradeItems )
        {
			if( tradeItem._draggedItem == null )
            {
				return tradeItem;
			}
        }

		return null;
    }

	/// <summary>
	/// Called when a drag begins. With no drop handler, the grid item is told OnAddToTrade.
	/// Otherwise the drag comes out of an occupied slot: that slot is lifted and removed from
	/// _itemsForTrade while the drag is under way.
	/// </summary>
	public void OnDrag( UIWeaponSelectDragHandler dragHandler, UIWeaponSelectDropHandler dropHandler )
    {
		_dragInProgress = true;

		if( !dropHandler )
        {
			dragHandler._weaponSelectGridItem.OnAddToTrade();
        }
        else
        {
			dropHandler._tradeItem.OnDrag();
			_itemsForTrade.Remove( dropHandler._tradeItem );
        }

		OnAnyDragStart();

		RefreshConnectors();
	}

	/// <summary>
	/// A successful drop onto a slot first sends any weapon already in that slot back to the grid,
	/// then fills the slot and appends it to _itemsForTrade. A failed drop empties the source slot,
	/// if there is one, and returns the weapon to the grid.
	/// </summary>
	public void OnDrop( UIWeaponSelectDragHandler dragHandler, UIWeaponSelectDropHandler dropHandler )
    {
		_dragInProgress = false;

		if( dragHandler._itemToDrag._foundDropTarget && dropHandler )
        {
			if( dropHandler._tradeItem._draggedItem )
            {
				dropHandler._tradeItem._draggedItem._weaponSelectGridItem.OnRemoveFromTrade();
				RemoveItemFromTrade( dropHandler._tradeItem, false );
			}

			AudioManagerBehaviour.Instance.PlayUiSound( _audioClip_ItemAddedToTrade );

			dropHandler._tradeItem.OnDrop( dragHandler._itemToDrag );

			// The timing window starts with the first item placed into an empty trade.
			if( _itemsForTrade.Count == 0 )
            {
				_timeOfFirstItemAddedToTrade = Time.realtimeSinceStartup;
            }

			_itemsForTrade.Add( dropHandler._tradeItem );

			// Example: with a 2-second window, a first drop at 10.0 s and a third at 11.5 s give
			// 1.5 < 2, so the achievement is reported.
			if( _itemsForTrade.Count == _tradeItems.Length && Time.realtimeSinceStartup - _timeOfFirstItemAddedToTrade < _maxSecondsForThreeFingerDiscount )
            {
				Debug.Log( "Three fingers" );
				GameStateBehaviour.Instance.SocialLiaison.ReportUniqueAchievement( Config.AchievementType.ThreeFingerDiscount, false );
			}

			GameStateBehaviour.Instance.Analytics.MenuInteraction( this.PopupType.ToString(), AnalyticsClientManager.MenuInteractionType.WeaponSelect_TradeItemAdded, dropHandler._tradeItem._draggedItem._weaponSelectGridItem._weaponUIModel.ID );

			// If the equipped weapon can no longer be equipped once it is placed in the trade,
			// OnItemEquipped is called with the equipped item, which switches the player to
			// unarmed.
			if( dragHandler._itemToDrag._weaponSelectGridItem.IsEquipped() && !dragHandler._itemToDrag._weaponSelectGridItem.CanEquip() )
            {
				OnItemEquipped( dragHandler._itemToDrag._weaponSelectGridItem );
            }
        }
        else
        {
			if( dropHandler )
            {
				RemoveItemFromTrade( dropHandler._tradeItem, true );
            }

			dragHandler._weaponSelectGridItem.OnRemoveFromTrade();
        }

		OnAnyDragStop();

		RefreshConnectors();
	}

	/// <summary>
	/// Works as a toggle: passing the equipped item equips unarmed, and any other item becomes the
	/// equipped one. The manager is then told the new weapon, and analytics record the model's
	/// current weapon ID.
	/// </summary>
	public void OnItemEquipped( UIWeaponSelectGridItem item )
    {
		UIManager.PlayButtonClick();

		if( item == _selectedUIWeaponSelectGridItem )
        {
			_selectedUIWeaponSelectGridItem = _unarmedItem;
		}
		else
        {
			_selectedUIWeaponSelectGridItem = item;
        }

		UIManager._instance.OnWeaponChanged( _selectedUIWeaponSelectGridItem._weaponUIModel );

		GameStateBehaviour.Instance.Analytics.MenuInteraction( this.PopupType.ToString(), AnalyticsClientManager.MenuInteractionType.WeaponSelect_WeaponEquipped, GameStateBehaviour.Instance.UIGameModel.CurrentWeapon.ID.ToString() );
	}

	/// <summary>
	/// Ignores a repeat selection. When the item is on another page and is not unarmed,
	/// _selectedItem is cleared before scrolling, so a page-change callback cannot move the
	/// highlight away from the item just picked.
	/// </summary>
	public void OnItemSelected( UIWeaponSelectGridItem item )
    {
		if( item == _selectedItem ) { return; }

		UIWeaponSelectGridItem lastSelectedItem = _selectedItem;

		if( item._albumCoverItem != _weaponSelectScrollViewScrollRectSnap.SelectedItem && item._weaponUIModel != GameStateBehaviour.Instance.UIGameModel.UnarmedWeapon )
        {
			_selectedItem = null;
			_weaponSelectScrollViewScrollRectSnap.SelectItem( item._albumCoverItem, false );
		}

		UIManager.PlayButtonClick();

		if( lastSelectedItem != null )
        {
			lastSelectedItem.Select( false );
		}

		_selectedItem = item;
		_selectedItem.Select( true );

		RefreshConnectors();
    }

	private void OnWeaponChanged()
    {
		EquipWeapon( GameStateBehaviour.Instance.UIGameModel.CurrentWeapon );
	}

	/// <summary>
	/// Clicking a filled slot returns its weapon to the grid; clicking an empty slot only plays the
	/// fail sound.
	/// </summary>
	public void OnTradeItemButtonClick( UIWeaponSelectTradeItem tradeItem )
    {
		if( tradeItem._draggedItem == null )
        {
			// Play sound
			UIManager.PlayButtonClickFailed();
			return;
		}

		tradeItem._draggedItem._weaponSelectGridItem.OnRemoveFromTrade();

		RemoveItemFromTrade( tradeItem, true );

		RefreshConnectors();
	}

	/// <summary>
	/// The analytics call reads the slot's weapon before tradeItem.RemoveItemFromTrade runs, so the
	/// slot passed in must still be filled. Callers tell the grid item about the removal
	/// themselves.
	/// </summary>
	private void RemoveItemFromTrade( UIWeaponSelectTradeItem tradeItem, bool playSound )
    {
		GameStateBehaviour.Instance.Analytics.MenuInteraction( this.PopupType.ToString(), AnalyticsClientManager.MenuInteractionType.WeaponSelect_TradeItemRemoved, tradeItem._draggedItem._weaponSelectGridItem._weaponUIModel.ID );

		if( playSound )
        {
			AudioManagerBehaviour.Instance.PlayUiSound( _audioClip_ItemRemovedFromTrade );
		}

		_itemsForTrade.Remove( tradeItem );

		tradeItem.RemoveItemFromTrade();
	}

	private void OnAnyDragStart()
    {
		foreach( UIWeaponSelectTradeItem tradeItem in _tradeItems )
        {
			tradeItem.OnAnyDragStart();
		}
	}

	private void OnAnyDragStop()
    {
		foreach( UIWeaponSelectTradeItem tradeItem in _tradeItems )
        {
			tradeItem.OnAnyDragStop();
		}
	}

	public void OnBackButtonClick()
    {
		UIManager.PlayButtonClick();
		Hide();
	}

	/// <summary>
	/// Opens the weapon pack store only when in-app purchasing is available and weapon packs can be
	/// bought; otherwise it shows the purchasing-inactive popup.
	/// </summary>
	public void OnBuyWeaponPackButtonClick()
    {
		if( !HasFocus() ) { return; }

		if( GameStateBehaviour.Instance.UIGameModel.InAppPurchasingAvailable && GameStateBehaviour.Instance.UIGameModel.CanPurchaseWeaponPacks )
        {
			UIManager.PlayButtonClick();
			UIManager._instance._buyWeaponPacksPopup.Show();
		}
        else
        {
			UIManager.PlayButtonClickFailed();
			UIManager._instance._genericPopup.ShowInAppPurchasingInactive();
		}
	}

	/// <summary>
	/// Needs every slot filled. The model performs the trade and returns the reward, the reveal
	/// popup shows it, and the state change blocks input. The slots stay filled until the reveal
	/// finishes and ResetTrade runs.
	/// </summary>
	public void OnCompleteTradeButtonClick()
    {
		if( _itemsForTrade.Count != _tradeItems.Length )
        {
			// Play sound
			UIManager.PlaySelectFail();
			return;
		}

		AudioManagerBehaviour.Instance.PlayUiSound( _audioClip_ItemTradeTriggered );

		_tradeReward =  GameStateBehaviour.Instance.UIGameModel.TradeWeapons( _itemsForTrade[ 0 ]._draggedItem._weaponSelectGridItem._weaponUIModel, _itemsForTrade[ 1 ]._draggedItem._weaponSelectGridItem._weaponUIModel, _itemsForTrade[ 2 ]._draggedItem._weaponSelectGridItem._weaponUIModel );

		Debug.Log( "Trading: " );

		foreach( UIWeaponSelectTradeItem item in _itemsForTrade )
        {
			Debug.Log( item._draggedItem._weaponSelectGridItem._weaponUIModel.Name_BabelID );
        }

		Debug.Log( "Received: " + _tradeReward.Name_BabelID );

		UIManager._instance._rewardRevealPopup.ShowRewardDrop( new List<WeaponUIModel>() { _tradeReward } );

		SetState( State.RewardReveal_WaitForReveal );

		GameStateBehaviour.Instance.Analytics.WeaponSelect_TradeComplete( _itemsForTrade[ 0 ]._draggedItem._weaponSelectGridItem._weaponUIModel, _itemsForTrade[ 1 ]._draggedItem._weaponSelectGridItem._weaponUIModel, _itemsForTrade[ 2 ]._draggedItem._weaponSelectGridItem._weaponUIModel, _tradeReward );
	}

	/// <summary>
	/// Slot weapons are told OnItemTraded instead of OnRemoveFromTrade. The list is cleared
	/// afterwards as well, so it ends empty even if a slot was listed but not filled.
	/// </summary>
	private void ResetTrade()
    {
		foreach( UIWeaponSelectTradeItem tradeItem in _tradeItems )
        {
			if( tradeItem._draggedItem )
            {
				// This should only be for draggedItems that were not dropped into a space
				tradeItem._draggedItem._weaponSelectGridItem.OnItemTraded();
				RemoveItemFromTrade( tradeItem, false );
            }
        }

		_itemsForTrade.Clear();

		RefreshConnectors();
	}

	/// <summary>
	/// Counts distinct owned grid items per tier, not quantities: one Tier2 weapon with quantity 5
	/// counts once. Returns true as soon as any tier reaches 3.
	/// </summary>
	public bool CanTrade()
    {
		System.Array tierValues = System.Enum.GetValues( typeof( WeaponTier ) );

		int[] ownedCountPerTier = new int[ tierValues.Length ];

		foreach( UIWeaponSelectGridItem gridItem in _uiWeaponSelectGridItems )
        {
			if( gridItem._weaponUIModel.Quantity > 0 )
            {
				ownedCountPerTier[ ( int ) gridItem._weaponUIModel.Tier ]++;

				if( ownedCountPerTier[ ( int ) gridItem._weaponUIModel.Tier ] >= 3 ) { return true; }
			}
        }

		return false;
	}

	private void OnSelectedAlbumCoverItemChanged( int index, int previousIndex )
    {
        for ( int i = 0; i < _weaponSelectScrollViewScrollRectSnap.Items.Length; i++ )
        {
			UIWeaponSelectAlbumCoverItem item = _weaponSelectScrollViewScrollRectSnap.Items[ i ] as UIWeaponSelectAlbumCoverItem;

			// Only the current page and its neighbours keep their grid layout active; for index 4,
			// pages 3, 4 and 5 stay on.
			item._weaponGridLayoutGroup.gameObject.SetActive( i >= index - 1 && i <= index + 1 );
		}


		// Repair selection in new new page
		if ( _selectedItem != null )
        {
			// Keeps the highlight at the same position on the new page, clamped to its last item;
			// position 5 on a page of 3 items becomes 2. Clearing the EventSystem selection first
			// forces the new object to be selected afresh.
			int siblingIndex = _selectedItem.gameObject.transform.GetSiblingIndex();

			UIWeaponSelectAlbumCoverItem albumCoverItem = _weaponSelectScrollViewScrollRectSnap.Items[ index ] as UIWeaponSelectAlbumCoverItem;

			siblingIndex = Mathf.Min( siblingIndex, albumCoverItem._gridItems.Count - 1 );

			EventSystem.current.SetSelectedGameObject( null );
			EventSystem.current.SetSelectedGameObject( albumCoverItem._gridItems[ siblingIndex ].gameObject );

			_controllerNavigation.Selection = albumCoverItem._gridItems[ siblingIndex ]._button;
		}
	}

	/// <summary>
	/// Scrolls pages only for mostly horizontal swipes. With a threshold of 45, a drag of (0.2, 1)
	/// is 78.7° from right and 101.3° from left, both above 45, so it returns false. A zero-length
	/// drag normalizes to zero and gives 90° to both sides, so it is rejected for any threshold
	/// below 90.
	/// </summary>
	public bool OnBeginDrag( PointerEventData eventData )
    {
		Vector2 dragVector = eventData.position - eventData.pressPosition;

		Vector2 dragDirection = dragVector.normalized;

		float dot1 = Vector3.Dot( dragDirection, Vector3.right );
		float dot2 = Vector3.Dot( dragDirection, -Vector3.right );

		float angle1 = Mathf.Acos( dot1 ) * Mathf.Rad2Deg;
		float angle2 = Mathf.Acos( dot2 ) * Mathf.Rad2Deg;

		if( angle1 > angleThresholdForSwipe && angle2 > angleThresholdForSwipe )
        {
			return false;
        }

		_weaponSelectScrollViewScrollRectSnap.OnBeginDrag( eventData );
		_weaponSelectScrollViewScrollRectSnap._scrollRect.OnBeginDrag( eventData );

		return true;
	}

	/// <summary>
	/// Forwards the drag both by message to the scroll view's object and directly to its
	/// ScrollRect, and always returns false.
	/// </summary>
	public bool OnDrag( PointerEventData eventData )
    {
		_weaponSelectScrollViewScrollRectSnap.gameObject.SendMessage( "OnDrag", eventData );
		_weaponSelectScrollViewScrollRectSnap._scrollRect.OnDrag( eventData );

		return false;
	}

	/// <summary>
	/// Ends the drag on the scroll snap and its ScrollRect through the same two routes as OnDrag.
	/// </summary>
	public bool OnEndDrag( PointerEventData eventData )
    {
		_weaponSelectScrollViewScrollRectSnap.gameObject.SendMessage( "OnEndDrag", eventData );
		_weaponSelectScrollViewScrollRectSnap.OnEndDrag( eventData );
		_weaponSelectScrollViewScrollRectSnap._scrollRect.OnEndDrag( eventData );

		return false;
	}
}
