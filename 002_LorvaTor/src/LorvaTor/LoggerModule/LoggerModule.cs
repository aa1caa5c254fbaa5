/*
 * Copies the inspector-set log mask and per-log-type colors into the static Logger when the module
 * initializes.
 */
using System;
using UnityEngine;

namespace LorvaTor.LoggerModule {
	public class LoggerModule : BaseModule
	{
		public ELogType LogMaskValue;

        public bool EditLogTypeColors;

        [SerializeField] public ElogTypeColorDictionary logTypeColors = new ElogTypeColorDictionary();
		protected override void Initialize() {
			// The enum is cast to int because the mask stores a plain integer value.
			Logger.LogMask.AttributeValue = (int)LogMaskValue;
			Logger.SetLogTypeColors(logTypeColors);
		}

		public override string GetModuleDescription() {
			return "Module used to log all information by log types. ";
		}

		/// <summary>
		/// Serializable lets Unity save the logTypeColors field with the module.
		/// </summary>
		[Serializable]
		public class ElogTypeColorDictionary : AbstractSerializableDictionary<ELogType, Color>
        {
            public ElogTypeColorDictionary() : base("Key", "Value", "New Key") { }
        }
	}
}
