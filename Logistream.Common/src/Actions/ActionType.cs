/*
 * Describes action classes by their runtime type and short name. It keeps one shared instance for
 * each listed action class and a fixed read-only list of those instances.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Logistream.Common.Actions
{
    public class ActionType
    {
        /// <summary>
        /// A null type throws a NullReferenceException when Name is read from it.
        /// </summary>
        public ActionType(Type type)
        {
            Type = type;
            // Name is the unqualified type name, so ActionType.ActionString.Name is
            // "ActionString", with the namespace dropped.
            Name = Type.Name;
        }

        public Type Type { get; }
        public string Name { get; }

        public static ActionType ActionCustom = new ActionType(typeof(ActionCustom));
        public static ActionType ActionString = new ActionType(typeof(ActionString));
        public static ActionType ActionScannedData = new ActionType(typeof(ActionScannedData));
        public static ActionType ActionMobileCamEvent = new ActionType(typeof(ActionMobileCamEvent));
        public static ActionType ActionEventStart = new ActionType(typeof(ActionEventStart));
        public static ActionType ActionMobileCamScannerData = new ActionType(typeof(ActionMobileCamScannerData));
        public static ActionType ActionMobileCamLocation = new ActionType(typeof(ActionMobileCamLocation));

        /// <summary>
        /// Static initialisers run in textual order, so this must stay after the fields above;
        /// declared earlier, the list would hold nulls. The wrapper blocks adding or removing
        /// entries.
        /// </summary>
        public static ReadOnlyCollection<ActionType> List = new ReadOnlyCollection<ActionType>(new List<ActionType>
        {
            ActionCustom,
            ActionString,
            ActionScannedData,
            ActionMobileCamEvent,
            ActionEventStart,
            ActionMobileCamScannerData,
            ActionMobileCamLocation
        });
    }
}
