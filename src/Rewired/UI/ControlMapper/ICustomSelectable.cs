/*
 * Extends cancel handling for a selectable with a cancel event, a sprite, color and trigger for a
 * disabled-highlighted state, and flags for automatic navigation in each of four directions.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Rewired.UI.ControlMapper {

    /// <summary>
    /// A custom version of Selectable that modifies the HSSC transition.
    /// </summary>
    public interface ICustomSelectable : ICancelHandler {

		event UnityEngine.Events.UnityAction CancelEvent;

		#region Disabled Highlighted Transition

		Sprite disabledHighlightedSprite { get; set; }

		Color disabledHighlightedColor { get; set; }

        string disabledHighlightedTrigger { get; set; }
        
        #endregion

        #region Nav Override

        bool autoNavUp { get; set; }
        bool autoNavDown { get; set; }
        bool autoNavLeft { get; set; }
        bool autoNavRight { get; set; }

        #endregion
    }
}
