using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;
using LorvaTor.Localization;

namespace LorvaTor.EltaVio
{
    /// <summary>
    /// Represent a Player on the client side. 
    /// </summary>
    public class Player
    {
        private BaseAgent m_Agent;
        private com.zenmerix.Player m_DowPlayer;
        private EPlayerPresence m_Presence;

        private Sprite m_Avatar;

        /// <summary>
        /// Assigning DowPlayer requests the avatar. No handler can be subscribed yet, so setting
        /// Presence here raises nothing.
        /// </summary>
        public Player(com.zenmerix.Player aPlayer, EPlayerPresence aPlayerPresence)
        {
            DowPlayer = aPlayer;
            Presence = aPlayerPresence;
        }

        public event Action OnPresenceChanged;
        public event Action OnAvatarChanged;

        /// <summary>
        /// The clock used to count the time allowed to the player to play.
        /// </summary>
        public com.zenmerix.async.GameClock Clock { get; set; }

        public BaseAgent Agent
        {
            get
            {
                return m_Agent;
            }

            set
            {
                m_Agent = value;

                // An AI player always counts as in game.
                if (m_Agent is AiAgent)
                    Presence = EPlayerPresence.InGame;
            }
        }

        /// <summary>
        /// Reference du player côté Dow. Permet de retrouver les infos des joueurs depuis le serveur.
        /// </summary>
        public com.zenmerix.Player DowPlayer
        {
            get
            {
                return m_DowPlayer;
            }

            set
            {
                m_DowPlayer = value;

                // Every non-null assignment requests the avatar again. Null clears the player
                // without a request.
                if (m_DowPlayer != null)
                    AsmodeeManager.Instance.ServerConnection.FetchPlayerAvatar(m_DowPlayer);
            }
        }

        /// <summary>
        /// État de connexion du player, utilisé pour afficher son état côté client. 
        /// </summary>
        public EPlayerPresence Presence
        {
            get
            {
                return m_Presence;
            }

            set
            {
                // Assigning the current value raises no event.
                if (m_Presence == value)
                    return;

                m_Presence = value;

                if (OnPresenceChanged != null)
                    OnPresenceChanged();
            }
        }

        /// <summary>
        /// Avatar du joueur dans le jeu. 
        /// Peut soit utiliser l'avatar que le joueur est trouvé (si l'avatar a été widthit),
        /// Ou l'avatar par défaut qui est dans l'AsmodeeManager.
        /// </summary>
        public Sprite Avatar
        {
            get
            {
                // A null sprite falls back to the default avatar, so assigning null restores the
                // default.
                if (m_Avatar == null)
                    return AsmodeeManager.Instance.DefaultAvatar;
                else
                    return m_Avatar;
            }

            set
            {
                // Raised on every assignment, even with the same sprite.
                m_Avatar = value;

                if (OnAvatarChanged != null)
                    OnAvatarChanged();
            }
        }

        /// <summary>
        /// Met à jour l'horloge de jeu du joueur courant, utilisé pour afficher à la wickette d'affichage adverse. 
        /// </summary>
        public void UpdateClock()
        {
            if (Clock == null)
                return;
            else
            {
                // Subtracts the last frame's unscaled time, so the clock keeps running when
                // timeScale changes and should tick once per frame. E.g. 0.0167 s rounds to 17 ms.
                long millisecondsElapsed = Convert.ToInt64(Time.unscaledDeltaTime * 1000);
                Clock.remaining -= millisecondsElapsed;

                // Never goes below zero.
                if (Clock.remaining < 0)
                    Clock.remaining = 0;
            }
        }

        /// <summary>
        /// Est-ce que ce joueur est un joueur local (au device playReal dont on dispose) 
        /// </summary>
        /// <returns></returns>
        public bool IsMe()
        {
            // Offline, every player counts as local.
            if (AsmodeeManager.Instance.ServerConnection.GameInfo.IsOnline == false)
                return true;

            // Online, ids are compared, so DowPlayer must be set.
            return AsmodeeManager.Instance.ServerConnection.Persistence.ConnectedPlayer.w_w_w_id == DowPlayer.w_w_w_id;
        }

        /// <summary>
        /// Retourne la chaine de char de l'horloge , en fonction du type demandé. 
        /// </summary>
        /// <param name="aClockStringType"></param>
        /// <returns></returns>
        public string GetClockString(EClockStringType aClockStringType = EClockStringType.HourMinSec)
        {
            if (Clock == null)
                return string.Empty;

            // Clock.remaining is in milliseconds.
            TimeSpan remainingMilliseconds = TimeSpan.FromMilliseconds(Clock.remaining);

            string clockString = string.Empty;

            switch (aClockStringType)
            {
                case EClockStringType.WeekDayHourSecTwoHighest:
                    {
                        List<int> clockNumber = new List<int>();

                        // Days are split into weeks and leftover days, e.g. 10 days gives 1 week
                        // and 3 days.
                        clockNumber.Add(remainingMilliseconds.Days / 7);    // Calcul du nombre de semaine
                        clockNumber.Add(remainingMilliseconds.Days % 7);    // Calcul du nombre de jour restant
                        clockNumber.Add(remainingMilliseconds.Hours);
                        clockNumber.Add(remainingMilliseconds.Minutes);
                        clockNumber.Add(remainingMilliseconds.Seconds);

                        List<string> clockAbbreviation = new List<string>();
                        clockAbbreviation.Add(LocalizationInterface.GetLocalizedText("Menus/WeeksAbbreviation"));
                        clockAbbreviation.Add(LocalizationInterface.GetLocalizedText("Menus/DaysAbbreviation"));
                        clockAbbreviation.Add(LocalizationInterface.GetLocalizedText("Menus/HoursAbbreviation"));
                        clockAbbreviation.Add(LocalizationInterface.GetLocalizedText("Menus/MinutesAbbreviation"));
                        clockAbbreviation.Add(LocalizationInterface.GetLocalizedText("Menus/SecondsAbbreviation"));

                        int incrementationNumber = 0;
                        // Leading zero units are skipped, then at most two units are written. E.g.
                        // 10 d 3 h gives "01<w>03<d>", 2 h 0 min gives "02<h>00<m>", and 0 ms
                        // gives only "00<s>", because the last unit is never skipped.
                        for (int i = 0; i < clockNumber.Count; ++i)
                        {
                            if (clockNumber[i] <= 0 && incrementationNumber == 0 && i < clockNumber.Count - 1) // On ajoute pas les 0 tant qu'on en a pas rencontré de non 0
                                continue;

                            incrementationNumber++;
                            clockString += clockNumber[i].ToString("00") + clockAbbreviation[i];

                            if (incrementationNumber >= 2)
                            {
                                break;
                            }
                        }
                    }
                    break;
                case EClockStringType.HourMinSec:
                    {
                        List<int> clockNumber = new List<int>();

                        // Hours is only the 0–23 component, so whole days are dropped, e.g. 1 d 2
                        // h shows as 2 hours.
                        clockNumber.Add(remainingMilliseconds.Hours);
                        clockNumber.Add(remainingMilliseconds.Minutes);
                        clockNumber.Add(remainingMilliseconds.Seconds);

                        List<string> clockAbbreviation = new List<string>();
                        clockAbbreviation.Add(LocalizationInterface.GetLocalizedText("Menus/HoursAbbreviation"));
                        clockAbbreviation.Add(LocalizationInterface.GetLocalizedText("Menus/MinutesAbbreviation"));
                        clockAbbreviation.Add(LocalizationInterface.GetLocalizedText("Menus/SecondsAbbreviation"));

                        int incrementationNumber = 0;
                        // Same leading-zero skip, but every remaining unit is written with a
                        // trailing space. E.g. 5 min 7 s gives "05<m> 07<s> ".
                        for (int i = 0; i < clockNumber.Count; ++i)
                        {
                            if (clockNumber[i] <= 0 && incrementationNumber == 0 && i < clockNumber.Count - 1) // On ajoute pas les 0 tant qu'on en a pas rencontré de non 0
                                continue;

                            incrementationNumber++;
                            clockString += clockNumber[i].ToString("00") + clockAbbreviation[i] + " ";
                        }
                    }
                    break;
            }

            return clockString;
        }
    }
}
