/*
 * Maps each button type to exactly one state. Adding a second config for a type that is already
 * present overwrites the earlier state instead of throwing.
 */
using System.Collections.Generic;

namespace MeldeVex.Client.Assets.Scripts.Components.PlayerHeader
{
	public class ButtonConfigSet : Dictionary<ButtonType, ButtonState>
	{
		public ButtonConfigSet() {}

		public ButtonConfigSet(ButtonConfigSet buttonConfigSet)
		{
			// Starts empty and takes every entry of the source, giving an independent set. A null
			// source throws from the foreach.
			ApplyDelta(buttonConfigSet);
		}

		public ButtonConfigSet(params ButtonConfig[] buttonConfigs)
		{
			for(int i = 0; i < buttonConfigs.Length; ++i)
			{
				Add(buttonConfigs[i]);
			}
		}

		#region Dictionary Methods

		public void Add(ButtonConfig config)
		{
			// Uses the indexer rather than Dictionary.Add, so a duplicate type keeps the last
			// state given.
			this[config.Type] = config.State;
		}

		#endregion


		public void ApplyDelta(ButtonConfigSet config)
		{
			// Entries in config overwrite or add to this set. Types absent from config keep their
			// current state.
			foreach(KeyValuePair<ButtonType, ButtonState> kvp in config)
			{
				this[kvp.Key] = kvp.Value;
			}
		}


	}
}
