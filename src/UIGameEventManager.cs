/*
 * Relays UI actions to any number of listeners through static events, so the code that fires an
 * action never holds a reference to the code that handles it. Each public method raises exactly
 * one event and forwards its argument unchanged where it has one. The events are static while the
 * methods are instance members, so every component of this type shares one set of subscribers.
 * Listeners attach with += and stay attached until they detach with -=. When a method is called,
 * handlers run in the order they were added.
 */
using UnityEngine;

/// <summary>
/// The raise methods exist because C# lets code outside the declaring type only add or remove
/// handlers on an event, never invoke it. Every method is public, returns void and takes no
/// parameter or one string or GameObject, the shapes a UnityEvent listener set in the Inspector can
/// call.
/// </summary>
public class UIGameEventManager : MonoBehaviour {

	/// <summary>
	/// Events with no subscribers are null until the first += and become null again after the last
	/// -=.
	/// </summary>
	public static event System.Action onSysPause;
	public static event System.Action onSysPauseSettings;
	public static event System.Action onSysPauseSaveGame;
	public static event System.Action onSysPauseReportError;
	public static event System.Action onSysPauseMainMenu;

	public static event System.Action onSysArchMap;
	public static event System.Action onSysIslandMap;
	
	public static event System.Action onSysCharProfile;
	/// <summary>
	/// Carries a caller-supplied string, raised by ItemInfo; the other Char and Sys events in this
	/// block carry no data.
	/// </summary>
	public static event System.Action<string> onItemInfo;
	public static event System.Action onCharProfileRatingInfo;
	/// <summary>
	/// Carries a string, raised by CharProfileClanInfo with the value it receives.
	/// </summary>
	public static event System.Action<string> onCharProfileClanInfo;
	public static event System.Action onCharProfileAchivInfo;
	public static event System.Action onCharProfileTalentsInfo;
	public static event System.Action onCharProfileSwitchCustom;
	public static event System.Action onCharProfileSwitchInventory;
	public static event System.Action onCharTalents;
	public static event System.Action onCharTalentsAccept;
	public static event System.Action onCharTalentsDecline;
	public static event System.Action onCharTalentDonat;
	/// <summary>
	/// The lowercase spelling is the real member name; subscribers must use it, and only
	/// CharTalentsAdd raises it.
	/// </summary>
	public static event System.Action onchartalentsAdd;
	public static event System.Action onCharTalentsRemove;
	public static event System.Action onCharPet;
	public static event System.Action onCharPetChangeName;
	public static event System.Action onCharPetAddLevel;
	public static event System.Action onSlotButton;

	public static event System.Action onSysQuest;
	public static event System.Action onCharQuestDecline;
	public static event System.Action onCharQuestMissions;
	public static event System.Action onCharQuestDailyMissions;
	public static event System.Action onCharQuestWeeklyMissions;

	public static event System.Action onCharStatistic;
	public static event System.Action onCharStatisticOverral;
	public static event System.Action onCharStatisticQuests;
	public static event System.Action onCharStatisticPVP;
	public static event System.Action onCharStatisticSocial;
	
	public static event System.Action onCharAchievments;
	public static event System.Action onCharAchievmentsOverall;
	public static event System.Action onCharAchievmentsQuests;
	public static event System.Action onCharAchievmentsPVP;
	public static event System.Action onCharAchievmentsSocial;
	
	public static event System.Action onCharRating;
	public static event System.Action onCharRatingGlobal;
	public static event System.Action onCharRatingLocal;
	public static event System.Action onCharRatingFriends;
	
	public static event System.Action onCharGlossary;
	/// <summary>
	/// Declared among the glossary events and raised by Buy; it is a separate event from onShopBuy.
	/// </summary>
	public static event System.Action onBuy;
	public static event System.Action onCharGlossaryAnimals;
	public static event System.Action onCharGlossaryPlants;
	public static event System.Action onCharGlossaryResources;
	public static event System.Action onCharGlossaryEquipment;

	public static event System.Action onSysBackpack;
	public static event System.Action onCharBackpackWear;
	public static event System.Action onCharBackpackDestroy;
	public static event System.Action onCharBackpackEat;
	public static event System.Action onCharBackpackFilters;

	public static event System.Action onSysWorkBench;
	public static event System.Action onWorkbenchCreate;
	public static event System.Action onWorkbenchAdd;
	public static event System.Action onWorkbenchDecrease;
	public static event System.Action onWorkbenchCreateFilters;

	public static event System.Action onSysShop;
	public static event System.Action onShopBuy;
	public static event System.Action onShopBuyLook;
	public static event System.Action onShopBuyItems;
	public static event System.Action onShopBuyResources;
	public static event System.Action onShopBuyCoins;

	/// <summary>
	/// The only event that carries a GameObject, raised by Close.
	/// </summary>
	public static event System.Action<GameObject> onClose;

	#region SysPause
	/// <summary>
	/// The null check skips the call when nobody is subscribed, so calling with no listeners does
	/// nothing. If a handler throws, later handlers in the list do not run and the exception
	/// reaches the caller.
	/// </summary>
	public void SysPause(){if (onSysPause != null){onSysPause();}}
	public void SysPauseSettings(){if (onSysPauseSettings != null){onSysPauseSettings();}}
	public void SysPauseSaveGame(){if (onSysPauseSaveGame != null){onSysPauseSaveGame();}}
	public void SysPauseReportError(){if (onSysPauseReportError != null){onSysPauseReportError();}}
	public void SysPauseMainMenu(){if (onSysPauseMainMenu != null){onSysPauseMainMenu();}}
	#endregion

	#region SysMap
	public void SysArchMap(){if (onSysArchMap != null){onSysArchMap();}} 
	public void SysIslandMap(){if (onSysIslandMap != null){onSysIslandMap();}}
	#endregion

	#region CharProfile
	public void SysCharProfile(){if (onSysCharProfile != null){onSysCharProfile();}} 
	/// <summary>
	/// Forwards item as given, including null or an empty string; checking the value is left to the
	/// subscribers.
	/// </summary>
	public void ItemInfo(string item){if (onItemInfo != null){onItemInfo(item);}} 
	public void CharProfileRatingInfo(){if (onCharProfileRatingInfo != null){onCharProfileRatingInfo();}} 
	/// <summary>
	/// Forwards clan unchanged to every subscriber of onCharProfileClanInfo.
	/// </summary>
	public void CharProfileClanInfo(string clan){if (onCharProfileClanInfo != null){onCharProfileClanInfo(clan);}} 
	public void CharProfileAchivInfo(){if (onCharProfileAchivInfo != null){onCharProfileAchivInfo();}} 
	public void CharProfileTalentsInfo(){ if (onCharProfileTalentsInfo != null){onCharProfileTalentsInfo();}} 
	public void CharProfileSwitchCustom(){if (onCharProfileSwitchCustom != null){onCharProfileSwitchCustom();}} 
	public void CharProfileSwitchInventory(){if (onCharProfileSwitchInventory != null){onCharProfileSwitchInventory();}} 
	public void CharTalents(){ if (onCharTalents != null){onCharTalents();}} 
	public void CharTalentsAccept(){ if (onCharTalentsAccept != null){onCharTalentsAccept();}} 
	public void CharTalentsDecline(){if (onCharTalentsDecline != null){onCharTalentsDecline();}} 
	/// <summary>
	/// The method name has a plural Talents, but it raises onCharTalentDonat, whose name is
	/// singular.
	/// </summary>
	public void CharTalentsDonat(){if (onCharTalentDonat != null){onCharTalentDonat();}} 
	/// <summary>
	/// Raises onchartalentsAdd, whose casing differs from the method name.
	/// </summary>
	public void CharTalentsAdd(){if (onchartalentsAdd != null){onchartalentsAdd();}} 
	public void CharTalentsRemove(){if (onCharTalentsRemove != null){onCharTalentsRemove();}} 
	public void CharPet(){if (onCharPet != null){onCharPet();}} 
	public void CharPetChangeName(){if (onCharPetChangeName != null){onCharPetChangeName();}} 
	public void CharPetAddLevel(){if (onCharPetAddLevel != null){onCharPetAddLevel();}} 
	/// <summary>
	/// Raises onSlotButton, which is grouped with the profile events and carries no slot data, so
	/// subscribers cannot tell slots apart through it.
	/// </summary>
	public void SlotButton(){if (onSlotButton != null){onSlotButton();}}
	#endregion

	#region SysQuest
	/// <summary>
	/// Raises onSysQuest; the mission methods below raise their own events, and none of them raises
	/// this one.
	/// </summary>
	public void SysQuest(){if (onSysQuest != null){onSysQuest ();}} 
	public void CharQuestDecline(){if (onCharQuestDecline != null){onCharQuestDecline();}}

	public void CharQuestMissions(){if (onCharQuestMissions != null ){ onCharQuestMissions(); }}
	public void CharQuestDailyMissions(){if (onCharQuestDailyMissions != null ){onCharQuestDailyMissions(); }}
	public void CharQuestWeeklyMissions(){ if (onCharQuestWeeklyMissions != null ){onCharQuestWeeklyMissions(); }}
	#endregion
	#region Statistics
	public void CharStatistic(){if (onCharStatistic != null){onCharStatistic ();}}
	/// <summary>
	/// Raises onCharStatisticOverral, spelled as declared.
	/// </summary>
	public void CharStatisticOverral(){if (onCharStatisticOverral != null){onCharStatisticOverral ();}} 
	public void CharStatisticQuests(){if (onCharStatisticQuests != null){onCharStatisticQuests ();}}
	public void CharStatisticPVP(){if (onCharStatisticPVP != null){onCharStatisticPVP ();}}
	public void CharStatisticSocial(){ if (onCharStatisticSocial != null){onCharStatisticSocial ();}}
	#endregion
	#region Achievments
	public void CharAchievments(){ if (onCharAchievments != null){onCharAchievments ();}}
	public void CharAchievmentsOverall(){ if (onCharAchievmentsOverall != null){onCharAchievmentsOverall ();}}
	public void CharAchievmentsQuests(){if (onCharAchievmentsQuests != null){onCharAchievmentsQuests ();}}
	public void CharAchievmentsPVP(){if (onCharAchievmentsPVP != null){onCharAchievmentsPVP ();}}
	public void CharAchievmentsSocial(){if (onCharAchievmentsSocial != null){onCharAchievmentsSocial ();}}
	#endregion
	#region Rating
	public void CharRating(){if (onCharRating != null){onCharRating ();}}
	public void CharRatingGlobal(){if (onCharRatingGlobal != null){onCharRatingGlobal();}}
	public void CharRatingLocal(){if (onCharRatingLocal != null){onCharRatingLocal();}}
	public void CharRatingFriends(){if (onCharRatingFriends != null){onCharRatingFriends();}}
	#endregion
	#region Glossary
	public void CharGlossary(){if (onCharGlossary != null){onCharGlossary ();}}
	/// <summary>
	/// Raises onBuy, not onShopBuy; listeners of one do not hear the other.
	/// </summary>
	public void Buy(){if (onBuy != null){onBuy();}}
	/// <summary>
	/// The closing brace on the next line ends this method; the body still only raises
	/// onCharGlossaryAnimals.
	/// </summary>
	public void CharGlossaryAnimals(){if (onCharGlossaryAnimals != null){onCharGlossaryAnimals();}
	}
	public void CharGlossaryPlants(){if (onCharGlossaryPlants != null){onCharGlossaryPlants();}}
	public void CharGlossaryResources(){if (onCharGlossaryResources != null){onCharGlossaryResources();}}
	public void CharGlossaryEquipment(){if (onCharGlossaryEquipment != null){onCharGlossaryEquipment();}}
	#endregion
	#region Backpack
	public void SysBackpack(){if (onSysBackpack != null){onSysBackpack ();}}
	/// <summary>
	/// Raises onCharBackpackWear; the next three methods use a Sys prefix yet raise Char backpack
	/// events.
	/// </summary>
	public void CharBackpackWear(){ if (onCharBackpackWear != null){onCharBackpackWear ();}}
	/// <summary>
	/// Raises onCharBackpackDestroy, so subscribers attach to the Char name even though callers use
	/// SysBackpackDestroy.
	/// </summary>
	public void SysBackpackDestroy(){ if (onCharBackpackDestroy != null){onCharBackpackDestroy ();}}
	/// <summary>
	/// Raises onCharBackpackEat.
	/// </summary>
	public void SysBackpackEat(){ if (onCharBackpackEat != null){onCharBackpackEat ();}}
	/// <summary>
	/// Raises onCharBackpackFilters.
	/// </summary>
	public void SysBackpackFilters(){if (onCharBackpackFilters != null){onCharBackpackFilters();}}
	#endregion
	#region Workbench
	/// <summary>
	/// Raises onSysWorkBench, with a capital B that the method name lacks.
	/// </summary>
	public void SysWorkbench(){if (onSysWorkBench != null){onSysWorkBench ();}}
	public void WorkbenchCreate(){ if (onWorkbenchCreate != null){onWorkbenchCreate ();}}
	public void WorkbenchAdd(){ if (onWorkbenchAdd != null){onWorkbenchAdd();}}
	public void WorkbenchDecrease(){ if (onWorkbenchDecrease != null){onWorkbenchDecrease();}}
	/// <summary>
	/// Raises onWorkbenchCreateFilters; no method in this class raises the backpack filter event
	/// from here.
	/// </summary>
	public void WorkbenchCreateFilters(){if (onWorkbenchCreateFilters != null){onWorkbenchCreateFilters();}}
	#endregion
	#region Shop
	/// <summary>
	/// Raises onSysShop; each ShopBuy method below raises only its own event and none raises this
	/// one.
	/// </summary>
	public void SysShop(){if (onSysShop != null){onSysShop();}}
	public void ShopBuy(){if (onShopBuy != null){onShopBuy();}}
	public void ShopBuyLook(){if (onShopBuyLook != null){onShopBuyLook();}}
	public void ShopBuyItems(){if (onShopBuyItems != null){onShopBuyItems();}}
	public void ShopBuyResources(){if (onShopBuyResources != null){onShopBuyResources();}}
	public void ShopBuyCoins(){if (onShopBuyCoins != null){onShopBuyCoins();}}
	#endregion

	/// <summary>
	/// Passes go through unchanged, a null reference included, so subscribers get the object to act
	/// on and can ignore objects that are not theirs.
	/// </summary>
	public void Close(GameObject go){if (onClose != null){onClose(go);}}
}
