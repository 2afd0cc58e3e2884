/*
 * Turns events from the Inventor application into one notification, OnSelectionChanged, that
 * subscribers use to refresh. Initialize subscribes to application, command, assembly and style
 * events and to the select-set event of the active document. That document subscription moves to
 * each newly activated document. Every handler reacts only to its after phase (or to the command
 * itself) and publishes the event name, a from/to value and, for selection changes, the select
 * set. The class also keeps a set of named suppression owners with start times; the save-all
 * command takes and releases one owner between its activation and termination.
 */
using Inventor;
using IPropertyGrid.Extensions;
using System;

using System.Collections.Generic;
using System.Linq;

namespace IPropertyGrid.MISC
{
    public static class SelectSetWatcher
    {
        private static Inventor.Application invApp;
        /// <summary>
        /// The event objects are held in static fields so they stay referenced for as long as the
        /// handlers are attached.
        /// </summary>
        private static ApplicationEvents appEvents;
        private static string lastDocument;
        private static DocumentEvents docEv;
        private static UserInputEvents userInputEvents;
        private static ModelingEvents modelEvents;
        private static AssemblyEvents assmEvents;
        private static StyleEvents styleEvents;
        private static DocumentEvents documentEvents;
        private static SelectSet lastSelectSet;
        private static object onNewEditObject;
        /// <summary>
        /// Subscribers get one argument bundling event name, from, to and the select set.
        /// </summary>
        public static event MySelectSetChangedEventHandler OnSelectionChanged = null;

        //ein Wert kann vergeben werden, wenn vergeben zeigt ein something gelösch wurde etc.
        private static object deletedOcc = null;


        /// <summary>
        /// Hooks the application's events to OnSelectionChanged; the select-set event follows the
        /// active document.
        /// </summary>
        public static void Initialize(Inventor.Application application)
        {
            // The application must be stored first, because the handlers read invApp when events
            // arrive.
            invApp = application;
            appEvents = invApp.ApplicationEvents;
            appEvents.OnNewEditObject += AppEvents_OnNewEditObject;
            appEvents.OnActivateDocument += AppEvents_OnActivateDocument;
            userInputEvents = invApp.CommandManager.UserInputEvents;
            userInputEvents.OnActivateCommand += UserInputEvents_OnActivateCommand;
            userInputEvents.OnTerminateCommand += UserInputEvents_OnTerminateCommand;
            assmEvents = invApp.AssemblyEvents;
            assmEvents.OnDelete += AssemblyEvents_OnDelete;
            styleEvents = invApp.StyleEvents;
            styleEvents.OnActivateStyle += StyleEvents_OnActivateStyle;
            // The active document may be null at start-up; HookDocumentEvents then attaches
            // nothing until a document is activated.
            HookDocumentEvents(invApp.ActiveDocument);
        }

        private static void HookDocumentEvents(Document document)
        {
            // Detaching before reattaching means only the most recently hooked document feeds the
            // select-set handler.
            if (docEv != null) docEv.OnChangeSelectSet -= DocumentEvents_OnChangeSelectSet;
            docEv = document?.DocumentEvents;
            if (docEv != null) docEv.OnChangeSelectSet += DocumentEvents_OnChangeSelectSet;
        }

        private static void AppEvents_OnActivateDocument(_Document DocumentObject, EventTimingEnum BeforeOrAfter, NameValueMap Context, out HandlingCodeEnum HandlingCode)
        {
            if (BeforeOrAfter == EventTimingEnum.kAfter)
            {
                // Re-hooking happens before the notification, so later select-set changes come
                // from the newly active document.
                HookDocumentEvents(DocumentObject as Document);
                OnSelectionChanged?.Invoke(new MySelectSetChangedEventArgs(EventName(System.Reflection.MethodInfo.GetCurrentMethod()), lastDocument, DocumentObject?.FullFileName, null));
            }
            // The out parameter must be set on every path; kEventNotHandled leaves Inventor's own
            // processing unchanged.
            HandlingCode = HandlingCodeEnum.kEventNotHandled;
        }

        #region SuppressUpdate

        /// <summary>Owners, die Suppress halten.</summary>
        private static readonly HashSet<SuppressReason> _suppressOwners = new HashSet<SuppressReason>();

        /// <summary>Seit wann der jeweilige Owner aktiv ist.</summary>
        private static readonly Dictionary<SuppressReason, DateTime> _suppressSince = new Dictionary<SuppressReason, DateTime>();

        /// <summary>Suppress aktiv? (mind. ein Owner gesetzt)</summary>
        public static bool SuppressUpdate => _suppressOwners.Count > 0;

        /// <summary>Seit wann ist der am längsten aktive Owner gesetzt? (0 = alle frei)</summary>
        public static TimeSpan LongestSuppression =>
            _suppressOwners.Count == 0 ? TimeSpan.Zero : DateTime.Now - _suppressSince.Values.Min();

        /// <summary>Setzt/löst einen benannten Suppress-Owner. Mehrere Owner → erst beim letzten AUS wird SuppressUpdate AUS.</summary>
        public static void SetSuppressUpdate(SuppressReason owner, bool on, string detail = "")
        {
            // Adding an owner already held keeps one entry but restarts its time; removing an
            // owner not held changes nothing and is still logged.
            if (on)
            {
                _suppressOwners.Add(owner);
                _suppressSince[owner] = DateTime.Now; // Start-Zeit
            }
            else
            {
                _suppressOwners.Remove(owner);
                _suppressSince.Remove(owner);
            }

            Logger.WriteLine(
                $"SuppressUpdate {(on ? "AN " : "AUS")} ({owner}) {detail} " +
                $"-> aktiv=[{string.Join(",", _suppressOwners)}]");
        }

        /// <summary>Gibt alle gehaltenen Suppress-Owner frei.</summary>
        public static void ResetSuppressUpdate(string detail)
        {
            // ToArray: Liste wird in SetSuppressUpdate modifiziert
            foreach (SuppressReason owner in _suppressOwners.ToArray())
            {
                // Each release goes through SetSuppressUpdate, so every freed owner is logged
                // individually.
                SetSuppressUpdate(owner, false, detail);
            }
        }

        #endregion

        /// <summary>
        /// Deletion is observed in two phases: the before phase remembers the deleted object if it
        /// is an occurrence, and the after phase publishes only if one was remembered, so deleting
        /// other objects raises no notification.
        /// </summary>
        private static void AssemblyEvents_OnDelete(_Document BusinessObject, object Document, EventTimingEnum BeforeOrAfter, NameValueMap Context, out HandlingCodeEnum HandlingCode)
        {
            if (BeforeOrAfter == EventTimingEnum.kBefore)
            {
                if (Document is ComponentOccurrence)
                {
                    deletedOcc = Document;
                }
            }
            else
            {
                if (deletedOcc is ComponentOccurrence && BeforeOrAfter == EventTimingEnum.kAfter)
                {
                    OnSelectionChanged?.Invoke(new MySelectSetChangedEventArgs(EventName(System.Reflection.MethodInfo.GetCurrentMethod()), BusinessObject?.FullFileName, null, null));
                    // Cleared after publishing, so the next deletion of a non-occurrence does not
                    // reuse this one.
                    deletedOcc = null;
                }
            }
            HandlingCode = HandlingCodeEnum.kEventNotHandled;
        }

        private static void StyleEvents_OnActivateStyle(_Document DocumentObject, object StyleObject, EventTimingEnum BeforeOrAfter, NameValueMap Context, out HandlingCodeEnum HandlingCode)
        {
            if (BeforeOrAfter == EventTimingEnum.kAfter)
            {
                OnSelectionChanged?.Invoke(new MySelectSetChangedEventArgs(EventName(System.Reflection.MethodInfo.GetCurrentMethod()), DocumentObject?.FullFileName, null, null));
            }
            HandlingCode = HandlingCodeEnum.kEventNotHandled;
        }
        private static void DocumentEvents_OnChangeSelectSet(EventTimingEnum BeforeOrAfter, NameValueMap Context, out HandlingCodeEnum HandlingCode)
        {
            // Set first, so the early returns below still satisfy the out parameter.
            HandlingCode = HandlingCodeEnum.kEventNotHandled;
            if (BeforeOrAfter != EventTimingEnum.kAfter) return;

            var doc = invApp?.ActiveDocument;
            if (doc == null)
            {
                Logger.WriteLine("RAW OnChangeSelectSet: ActiveDocument == null");
                return;
            }

            var drawingViews = doc.SelectSet.FilterDrawingViews();
            var occurrences = doc.SelectSet.FilterOccurrences(true);
            // The select set is read three times and logged before the subscriber check, so the
            // log records every change even with no listeners.
            int raw = doc.SelectSet.Count;

            Logger.WriteLine(
                $"RAW OnChangeSelectSet: Count={raw}, Occurrences={occurrences.Count}, " +
                $"DrawingViews={drawingViews.Count}, [1]=" +
                // TypeName(...) kann im SelectSet eine transiente COM-Ausnahme werfen → über Logger.Safe absichern.
                (raw > 0 ? Logger.Safe(() => Microsoft.VisualBasic.Information.TypeName(doc.SelectSet[1])) : "-"));

            // Without subscribers nothing more is done.
            if (OnSelectionChanged == null) return;

            // With neither drawing views nor occurrences selected, a notification is sent only
            // when the selection is empty; other selections, e.g. only faces, are ignored.
            if (drawingViews.Count > 0 || occurrences.Count > 0)
            {
                string name = null;
                // A name is passed only for a single selected view or occurrence; if both exist
                // singly, the occurrence name wins.
                if (drawingViews.Count == 1) name = drawingViews[0].Name;
                if (occurrences.Count == 1) name = occurrences[0].Name;

                // Passes when any occurrence is selected or when everything selected is a drawing
                // view; a mix of views and other objects without occurrences publishes nothing.
                if (invApp.ActiveDocument.SelectSet.Count == 0 ||
                    (drawingViews.Count > 0 && drawingViews.Count == invApp.ActiveDocument.SelectSet.Count) ||
                    occurrences.Count > 0)
                {
                    // The live select set is handed over, tagged "[A]" to tell this case from the
                    // cleared-selection case "[B]".
                    OnSelectionChanged.Invoke(new MySelectSetChangedEventArgs(
                        EventName(System.Reflection.MethodInfo.GetCurrentMethod()) + " [A]",
                        invApp.ActiveDocument.FullFileName, name, invApp.ActiveDocument.SelectSet));
                }
            }
            else if (invApp.ActiveDocument.SelectSet.Count == 0)
            {
                // Keine Bauteile selektiert, aber SelectSet wurde gelöscht
                OnSelectionChanged.Invoke(new MySelectSetChangedEventArgs(
                    EventName(System.Reflection.MethodInfo.GetCurrentMethod()) + " [B]",
                    invApp.ActiveDocument.FullFileName, null, null));
            }
        }
        /// <summary>
        /// To carries a file name only when the new edit object is a document; the object itself is
        /// stored in onNewEditObject after subscribers have run.
        /// </summary>
        private static void AppEvents_OnNewEditObject(object ModeObject, EventTimingEnum BeforeOrAfter, NameValueMap Context, out HandlingCodeEnum HandlingCode)
        {
            if (BeforeOrAfter == EventTimingEnum.kAfter)
            {
                string fullfilename = null;
                if (ModeObject is Document d) { fullfilename = d.FullFileName; }

                OnSelectionChanged?.Invoke(new MySelectSetChangedEventArgs(EventName(System.Reflection.MethodInfo.GetCurrentMethod()), lastDocument, fullfilename, null));
                onNewEditObject = ModeObject;
            }
            HandlingCode = HandlingCodeEnum.kEventNotHandled;
        }

        private static void UserInputEvents_OnActivateCommand(String Command, NameValueMap Context)
        {
            if (string.IsNullOrEmpty(Command)) { return; }

            // The save-all command holds the SaveAll owner until its matching terminate event
            // releases it.
            if (Command == "AppSaveAllCmd") SetSuppressUpdate(SuppressReason.SaveAll, true, Command);

            // Every command activation publishes, with the command name appended to the event
            // name, e.g. "OnActivateCommand | AppSaveAllCmd".
            OnSelectionChanged?.Invoke(new MySelectSetChangedEventArgs(
                EventName(System.Reflection.MethodInfo.GetCurrentMethod()) + " | " + Command,
                invApp?.ActiveDocument?.FullFileName, null, null));
        }
        private static void UserInputEvents_OnTerminateCommand(String Command, NameValueMap Context)
        {
            if (string.IsNullOrEmpty(Command)) { return; }

            if (Command == "AppSaveAllCmd") SetSuppressUpdate(SuppressReason.SaveAll, false, Command);

            OnSelectionChanged?.Invoke(new MySelectSetChangedEventArgs(
                EventName(System.Reflection.MethodInfo.GetCurrentMethod()) + " | " + Command,
                lastDocument, invApp?.ActiveDocument?.FullFileName, null));
        }

        /// <summary>
        /// Returns the part of the calling handler's name after its first underscore, e.g.
        /// "AppEvents_OnActivateDocument" gives "OnActivateDocument"; a name without an underscore
        /// gives an empty string.
        /// </summary>
        private static string EventName(System.Reflection.MethodBase MethodBase)
        {
            if (MethodBase == null) return string.Empty;

            int indexOfUnderscroll = MethodBase.Name.IndexOf('_');
            if (indexOfUnderscroll == -1) return string.Empty;

            return (MethodBase.Name.Substring(indexOfUnderscroll + 1));
        }


        /// <summary>
        /// From and To are typed as object, but the handlers here pass file name strings or null.
        /// </summary>
        public class MySelectSetChangedEventArgs : EventArgs
        {
            public string EventName;
            public object From;
            public object To;
            public SelectSet SelectSet;
            public MySelectSetChangedEventArgs(string _eventname, object _from, object _to, SelectSet _selectSet)
            {
                EventName = _eventname;
                From = _from;
                To = _to;
                SelectSet = _selectSet;
            }
        }

        public delegate void MySelectSetChangedEventHandler(MySelectSetChangedEventArgs e);

        /// <summary>
        /// Owner des globalen Suppress-Flags. Suppress ist an, solange mindestens ein Owner gesetzt ist.
        /// </summary>
        public enum SuppressReason
        {
            SaveAll,
            SaveDocument,
            User
        }
    }
}
