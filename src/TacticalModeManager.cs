/*
 * Keeps the tactical mode setting and a list of tactical events, and broadcasts elapsed time every
 * frame. Each frame, OnyxUpdate raises OnEnvironmentTimeElapsed for game time and real time.
 * Outside tactical combat it also advances EffectTime and raises the same event for effect time.
 * The mode lives in a nested PersistentData object and is saved as a single enum in both binary
 * and JSON form. Setting Mode to Disabled empties the event list. The static SubscribeTimeElapsed
 * pair sends a callback either to one actor's own OnTimeElapsed or to the shared environment
 * event.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using Onyx;
using Game.Combat;
using Game.AI;
using Game.TacticalMode;
using Game;

namespace Game
{
[System.Serializable]
public class TacticalModeManager : SingletonBehavior<TacticalModeManager>, IPersistentData, IPersistentDataJson
{	
	public const int SaveVersion = 1;
	/// <summary>
	/// Holds the version passed to Load, and Load accepts only 1.
	/// </summary>
	[System.NonSerialized] private int m_loadVersion = 0;
	
	public System.Guid GetTypeID() {return TypeID;}
	public int GetSaveVersion() {return SaveVersion;}
	
	public static readonly Guid TypeID = new Guid("ba9df213-ea9d-42c0-8952-f6b6f2790e1c");
	
	public static readonly OnyxEvent OnEventOrderChanged = new OnyxEvent();
	public static readonly OnyxEvent<TimeType, float> OnEnvironmentTimeElapsed = new OnyxEvent<TimeType, float>();
	
	private ReadOnlyCollection<TacticalEvent> m_eventsReadOnly;
	
	public static readonly float MovementTimePerRound = 3f;
	public static readonly float EffectTimePerRound = 5f;
	public static readonly float ImmediateTimeThreshold = 1.0f;//cast time less than this doesn't enter long cast state
	
	/// <summary>
	/// The event list is cleared only when Mode is set to Disabled. Events and CurrentActor read
	/// the same list, so they see the clear at once.
	/// </summary>
	public GameData.TacticalMode Mode
	{
		get{return m_mode;}
		set
		{
			m_mode = value;
			if(m_mode == GameData.TacticalMode.Disabled)
			{
				m_events.Clear();
			}
		}
	}
	
	public IList<TacticalEvent> Events
	{
		get
		{
			// The read-only wrapper is built once and wraps m_events rather than copying it, so
			// later adds and clears show through it.
			if(m_eventsReadOnly == null)
				m_eventsReadOnly = new ReadOnlyCollection<TacticalEvent>(m_events);
			return m_eventsReadOnly;
		}
	}
	
	public AIController CurrentActor
	{
		get
		{
			// The actor of the first queued event, or null when the list is empty.
			return m_events.Count > 0 ? m_events[0].Actor : null;
		}
	}

	///The duration to use when adding events to the event stack.
	public static readonly float TimedTurnsDuration = 5f;

	
	public static bool IsTacticalModeEnabled
	{
		// False when no instance exists yet, so callers need no separate null check.
		get{return Instance != null && Instance.Mode != GameData.TacticalMode.Disabled;}

	}
	
	public float EffectTime
	{
		get;
		set;
	}
	
	/// <summary>
	/// Converts seconds to whole rounds of EffectTimePerRound (5) by flooring. For example, 12s
	/// gives 2.4, which floors to 2. For 0.5s the result 0.1 would floor to 0 and is raised to 1.
	/// Zero stays 0, and -3s floors to -1.
	/// </summary>
	public static int SecondsToRounds(float seconds)
	{
		float ret = seconds / EffectTimePerRound;
		int iRet = Mathf.FloorToInt(ret);
		//this ensures that a positive value always returns at least 1
		if(ret > 0 && iRet == 0)
			iRet = 1;
		return iRet;
	}

	///The AIController whose turn it currently is, or null if it is no-one's turn.
	public AIController WhoseTurn
	{
		get
		{
			// Null unless the current event is a TacticalTurnEvent and that event is active.
			var turnEvent = CurrentEvent as TacticalTurnEvent;
			return turnEvent != null && turnEvent.IsActive ? turnEvent.Actor : null;
		}
	}
	
	///The currently active event.
	public TacticalEvent CurrentEvent{ get; private set; }

	[SerializeField] private PersistentData m_persistentTacticalModeManager = new PersistentData();
	[System.Serializable] private class PersistentData
	{
		public GameData.TacticalMode m_mode;
	}
	
	/// <summary>
	/// Reads and writes go through the persistent data object, so Save and Load see the same value
	/// the Mode property uses.
	/// </summary>
	private GameData.TacticalMode m_mode 
	{
		get { return m_persistentTacticalModeManager.m_mode;} 
		set { m_persistentTacticalModeManager.m_mode = value;} 
	}
	
	private List<TacticalEvent> m_events = new List<TacticalEvent>();
	
	public void PreSave()
	{

	}
	
	public void PostLoad()
	{
	}
	
	public bool ShouldSave()
	{
		return true;
	}
	
	public void Save(BinaryWriter writer)
	{	
		PersistentUtils.WriteEnum(writer, m_persistentTacticalModeManager.m_mode);
	}
	
	public virtual void SaveJson(System.Text.StringBuilder writer)
	{
		PersistentUtils.WriteJsonEnum(writer, "m_mode", m_persistentTacticalModeManager.m_mode);
	}
	
	public void Load(BinaryReader reader, int version)
	{
		// The version is recorded and registered before dispatch. Any version other than 1 throws.
		m_loadVersion = version;
		SaveLoadManager.RegisterIPersistentDataObjectLoaded(this, version);
		
		switch(m_loadVersion) 
		{
		case 1:
			LoadVersion1(reader);
			break;
		default:
			throw new System.Exception("Invalid version number " + version + " passed into TacticalModeManager.");
		}
	}

	public virtual void LoadJson(Newtonsoft.Json.JsonTextReader jsonReader)
	{
		// Reads nothing from the JSON reader, so the mode keeps its current value. The object is
		// registered as version 1.
		SaveLoadManager.RegisterIPersistentDataObjectLoaded(this, 1);
	}

	private void LoadVersion1(BinaryReader reader)
	{
		m_persistentTacticalModeManager.m_mode = (GameData.TacticalMode) PersistentUtils.ReadEnum(reader, typeof(GameData.TacticalMode));
	}
	
	protected override void OnyxAwake()
	{
		base.OnyxAwake ();
		
		// These subscriptions are paired with the unsubscribes in OnyxDestroy.
		GameState.OnCombatEnd.Subscribe(OnCombatEnd);
		GameState.OnReset.Subscribe(OnGameStateReset);		
	}
	
	protected override void OnyxDestroy ()
	{
		base.OnyxDestroy ();

		GameState.OnCombatEnd.Unsubscribe(OnCombatEnd);
		GameState.OnReset.Unsubscribe(OnGameStateReset);
	}
	
	protected override void OnyxUpdate ()
	{
		base.OnyxUpdate ();
		
		// Effect time stands still while tactical combat runs. Game time and real time fire every
		// frame. Real time uses unscaled delta, so it ignores Time.timeScale.
		if (!IsInTacticalCombat())
		{
			EffectTime += Time.deltaTime;
			OnEnvironmentTimeElapsed.Trigger(TimeType.EffectTime, Time.deltaTime);
		}
		OnEnvironmentTimeElapsed.Trigger(TimeType.GameTime, Time.deltaTime);
		OnEnvironmentTimeElapsed.Trigger(TimeType.RealTime, Time.unscaledDeltaTime);
	}
	
	private void OnCombatEnd()
	{
	}
	
	private void OnGameStateReset(GameState.ResetStyle resetStyle)
	{	
	}
	
	public bool IsInTacticalCombat()
	{
		// Needs both a non-disabled mode and GameState.InCombat.
		return Mode != GameData.TacticalMode.Disabled && GameState.InCombat;
	}
	
	public bool IsInTacticalCombat(GameObject character)
	{
		// A null character falls back to the global check. Otherwise the call goes to the
		// AIController overload, which returns false for any argument, including a null component.
		if(character == null)
		{
			return IsTacticalModeEnabled && GameState.InCombat;
		}
		var aic = character.GetComponent<AIController>();
		return IsInTacticalCombat(aic);
	}
	
	public bool IsInTacticalCombat(AIController character)
	{
		return false;
	}
	
	public static void SubscribeTimeElapsed(AIController owner, Action<TimeType, float> callback)
	{
		// A non-null owner gets the callback on its own OnTimeElapsed; null means the shared
		// environment event. Unsubscribing must pass the same owner, or the callback is removed
		// from the wrong event.
		if(owner != null)
			owner.OnTimeElapsed.Subscribe(callback);
		else
			OnEnvironmentTimeElapsed.Subscribe(callback);
	}
	
	public static void UnsubscribeTimeElapsed(AIController owner, Action<TimeType, float> callback)
	{
		if(owner != null)
			owner.OnTimeElapsed.Unsubscribe(callback);
		else
			OnEnvironmentTimeElapsed.Unsubscribe(callback);
	}
	
	public static void SubscribeTurnStart(AIController owner, Action<AIController> callback)
	{
	}

	public static void UnsubscribeTurnStart(AIController owner, Action<AIController> callback)
	{
	}

	public static void SubscribeTurnEnd(AIController owner, Action<AIController> callback)
	{
	}

	public static void UnsubscribeTurnEnd(AIController owner, Action<AIController> callback)
	{
	}
	
	public void EnterCombat(AIController character)
	{
	}
	
	public void ExitCombat(AIController character)
	{
	}

	public void LockTurn(object obj)
	{
	}

	public void UnlockTurn(object obj)
	{
	}
	
	public void FinishTurn(AIController character, PassTurnStyle style)
	{
	}
	
	public void StartLongCast(AttackIntroState attackState)
	{
	}
	
	public void FinishLongCast(AttackIntroState attackState)
	{
	}

	public void PushRoundStart()
	{	
	}

	public TacticalTurnEvent GetTurnEvent(AIController owner)
	{
		return null;
	}
	
	public enum RemoveEventBehavior
	{
		AdvanceToNext,
		DoNotAdvanceToNext
	}
	
	public void PopEvent(RemoveEventBehavior removeBehavior)
	{
	}
}
}
