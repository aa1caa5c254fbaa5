using RentaBex.PlayReal.Plugin.Domain.GameState;
using LorvaTor;
using LorvaTor.EltaVio;
using System.Collections.Generic;
using UnityEngine;


// Cette classe fait la jonction entre le GameEngine du jeu, et le GameState de PlayReal. 
// Elle contient les données de gameState pour les stocker en meme temps que notre gameEngine. 
// Et elle a des fonctions qui permettent de s'occuper du dialogue avec playReal. 
public class GameState
{
    /// <summary>
    /// Text of the last dump, one event per line, each ending in '\n'.
    /// </summary>
    private string m_DumpedString;
    private RentaBex.PlayReal.Plugin.Domain.GameState.GameStateBase m_GameState;

    /// <summary>
    /// Index of the next event to replay. Only GetNextEvent advances it, and replacing the list
    /// never resets it.
    /// </summary>
    protected int _CurrentEventIndex;

    public GameState()
    {
        // The setter dumps at once, but Events is still null then, so that dump returns early and
        // writes nothing.
        Base = new RentaBex.PlayReal.Plugin.Domain.GameState.GameStateBase();
        Base.Events = new List<IEvent>();

        _CurrentEventIndex = 0;
    }

    public bool IsLoading { get; set; }

    // Les données réelles.
    public GameStateBase Base
    {
        get
        {
            return m_GameState;
        }

        // Every assignment rewrites the log file.
        set
        {
            m_GameState = value;
            DumpToFile();
        }
    }

    public string DumpedString
    {
        get
        {
            return m_DumpedString;
        }
    }

    /// <summary>
    /// Add event to the base list of event.
    /// </summary>
    /// <param name="aEvent"></param>
    /// <param name="aBroadcastMessage"></param>
    public void AddEvent(IEvent aEvent, bool aBroadcastMessage = true)
    {
        // Order is add, broadcast to every player but the local one, then rewrite the file, so the
        // file always holds the event just sent.
        Base.Events.Add(aEvent);

    	if (aBroadcastMessage)
        {
    		AsmodeeManager.Instance.ServerConnection.SendMessage(RentaBex.PlayReal.Game.Domain.Message.MessageType.GameState, AsmodeeManager.Instance.ServerConnection.GameInfo.GetAllPlayerWwwIdButMe());
    	}

    	DumpToFile();
    }

    /// <summary>
    /// Return the last Event of base event.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <returns></returns>
    public T GetLastEvent<T>()
    {
        if (Base.Events == null)
            return default(T);

        // Scans from the end to return the most recent match. The type must match exactly, so
        // subclasses are not found; with no match, default(T) is returned.
        for (int i = Base.Events.Count - 1; i >= 0; i--)
        {
            if (Base.Events[i].GetType() == typeof(T))
            {
                return (T)Base.Events[i];
            }
        }
        return default(T);
    }

    /// <summary>
    /// Return the count of events of type <T>.
    /// </summary>
    /// <typeparam name="T">Type of the event.</typeparam>
    /// <returns>Number of event of type <T>.</returns>
    public int GetEventCount<T>()
    {
        if (Base.Events == null)
            return 0;

        int count = 0;
        for (int i = Base.Events.Count - 1; i >= 0; i--)
        {
            if (Base.Events[i].GetType() != typeof(T))
                continue;

            count++;
        }
        return count;
    }

    public void FillFromFile(string aFileName = "GameState")
    {
        // Path is persistentDataPath/<name>.txt, e.g. ".../GameState.txt".
        string filepath = Application.persistentDataPath + "/" + aFileName + ".txt";
        if (System.IO.File.Exists(filepath))
        {
            string[] events = null;

            // The list is replaced only when the file exists; a missing file keeps the current
            // events.
            Base.Events = new List<IEvent>();
            string fileContent = System.IO.File.ReadAllText(filepath);
            events = fileContent.Split('\n');
            for (int i = 0; i < events.Length; ++i)
            {
            	// Skips blank lines, such as the one after the final newline that WriteAllLines
            	// adds.
            	if (events[i] == string.Empty)
            		continue;

                // The text before the first '(' names the event type. E.g. "PlayerChange(...)"
                // resolves to "...Events.PlayerChange" in assembly "<ProjectSerializerName>DTO".
                // Unknown names are skipped silently, and the whole line goes to the type's string
                // constructor.
                string[] eventValues = events[i].Split('(');
                System.Type eventType = System.Type.GetType("RentaBex.PlayReal." + MonoSingleton<AsmodeeManager>.Instance.ProjectSerializerName + ".Domain.GameState.Events." + eventValues[0] + ", " + MonoSingleton<AsmodeeManager>.Instance.ProjectSerializerName + "DTO");
                if (eventType != null)
                {
                    Base.Events.Add((IEvent)System.Activator.CreateInstance(eventType, new object[] { events[i] }));
                }
            }
        }
    }

    /// <summary>
    /// Each event's ToString must be a single line that its string constructor can read back, or
    /// FillFromFile will not restore it.
    /// </summary>
    public void DumpToFile(string aFileName = "GameState")
    {
        if (Base.Events == null)
            return;

        List<string> lines = new List<string>();
        m_DumpedString = string.Empty;
        for (int i = 0; i < Base.Events.Count; ++i)
        {
            string eventString = Base.Events[i].ToString();
            lines.Add(eventString);
            m_DumpedString += eventString + "\n";
        }
        System.IO.File.WriteAllLines(Application.persistentDataPath + "/" + aFileName + ".txt", lines.ToArray());
    }

    /// <summary>
    /// Retourne le nombre d'événement à jouer
    /// </summary>
    /// <returns></returns>
    public int GetWaitingEventCount()
    {
        // Max keeps the result at zero if the index is past the end, e.g. after the list was
        // replaced by a shorter one.
        return Mathf.Max(0, Base.Events.Count - _CurrentEventIndex);
    }

    /// <summary>
    /// Est-ce qu'il reste des événements non joués. 
    /// </summary>
    /// <returns></returns>
    public bool IsThereWaitingEvent()
    {
        return _CurrentEventIndex < Base.Events.Count ;
    }

    /// <summary>
    /// Retourne le prochain évenement à lancer. 
    /// </summary>
    /// <returns></returns>
    public IEvent GetNextEvent()
    {
        IEvent nextEvent = null;

        if (Base.Events != null && _CurrentEventIndex < Base.Events.Count)
        {
            nextEvent = Base.Events[_CurrentEventIndex];

            _CurrentEventIndex++;
        }

        return nextEvent;
    }

    /// <summary>
    /// Execute the current event.
    /// Return true if the event is a PlayerChange.
    /// </summary>
    protected virtual bool ExecuteNextEvent()
    {
        if (Base.Events[_CurrentEventIndex] is RentaBex.PlayReal.Game.Domain.GameState.Events.PlayerChange)
        {
            RentaBex.PlayReal.Game.Domain.GameState.Events.PlayerChange playerChange = (Base.Events[_CurrentEventIndex]) as RentaBex.PlayReal.Game.Domain.GameState.Events.PlayerChange;

            MonoSingleton<AsmodeeManager>.Instance.ServerConnection.GameInfo.ProxyPlayerLocalId = playerChange.ProxyPlayerLocalId;
            MonoSingleton<AsmodeeManager>.Instance.ServerConnection.GameInfo.CurrentPlayerLocalId = playerChange.PlayerLocalId;

            return true;
        }

        return false;
    }
}
