namespace LorvaTor.InputModule
{
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// InputData
    /// </summary>
    public class InputData
    {
        #region Public Fields

        /// <summary>
        /// Touch
        /// </summary>
        public Touch Touch;

        /// <summary>
        /// Input ID number
        /// </summary>
        public int TouchID;

        /// <summary>
        /// Flag checking if Inputdata was instiantiated with hold
        /// </summary>
        public bool HasBeenHeld;

        /// <summary>
        /// Flag checking if Inputdata was instiantiated with drag
        /// </summary>        
        public bool HasBeenDragged; 

        /// <summary>
        /// Flag checking if Inputdata has started over an UI Element
        /// </summary>        
        public bool HasStartedOverUI;

        /// <summary>
        /// Flag checking if Inputdata is over UI Element
        /// </summary>
        public bool IsOverUI;

        /// <summary>
        /// Time of Touch operation
        /// </summary>        
        public float TouchDuration;

        /// <summary>
        /// Time of drag since first started
        /// </summary>        
        public float TouchDragDuration;

        /// <summary>
        /// Time of hold since the drag flag was lost
        /// </summary>        
        public float TouchHoldDuration;

        /// <summary>
        /// Touch start position
        /// </summary>        
        public Vector2 StartPosition;

        /// <summary>
        /// Current Touch position
        /// </summary>        
        public Vector2 CurrentPosition;

        /// <summary>
        /// Change of Position between updates
        /// </summary>        
        public Vector2 DeltaPosition;

        /// <summary>
        /// Objects that were overseen by touch during this input
        /// </summary>
        public List<GameObject> TouchedGameObjects = new List<GameObject> ();

        #endregion

        #region Public Methods

        /// <summary>
        /// Reset InputData make it usable for next inputs
        /// </summary>
        public void Reset()
        {
            // TouchID, the delta position and TouchedGameObjects are left unchanged by a reset.
            Touch = new Touch();
            HasBeenDragged = false;
            HasBeenHeld = false;
            TouchDragDuration = 0f;
            TouchHoldDuration = 0f;
            TouchDuration = 0f;
            StartPosition = new Vector2();
            CurrentPosition = new Vector2();
            HasStartedOverUI = false;
            IsOverUI = false;
        }

        /// <summary>
        /// Calculates distance from starting position
        /// </summary>
        public Vector2 DistanceFromStart()
        {
            // Vector from the start to the current point; for example start (10,20) and current
            // (40,60) give (30,40).
            return CurrentPosition -  StartPosition;
        }

        #endregion
    }
}
