// Stand-in for Inventor's events and the select set (Autodesk Inventor interop): event objects of the
// application and the documents with the handler shapes the host raises (timing, context, out handling
// code); the select set raises its document's OnChangeSelectSet when it changes, as the viewport would.
using System.Linq;

namespace Inventor
{
    public enum EventTimingEnum { kBefore, kAfter, kAbort }
    public enum HandlingCodeEnum { kEventNotHandled, kEventHandled, kEventCanceled }

    public partial class NameValueMap
    {
    }

    /// <summary>The document as the events hand it over.</summary>
    public interface _Document
    {
        string FullFileName { get; }
    }

    public abstract partial class Document : _Document
    {
        public DocumentEvents DocumentEvents { get; } = new DocumentEvents();
        private SelectSet selectSet;
        public SelectSet SelectSet => selectSet ??= new SelectSet(this);
    }

    public delegate void DocumentEventHandler(_Document DocumentObject, EventTimingEnum BeforeOrAfter, NameValueMap Context, out HandlingCodeEnum HandlingCode);
    public delegate void EditObjectEventHandler(object EditObject, EventTimingEnum BeforeOrAfter, NameValueMap Context, out HandlingCodeEnum HandlingCode);
    public delegate void ObjectEventHandler(_Document DocumentObject, object Object, EventTimingEnum BeforeOrAfter, NameValueMap Context, out HandlingCodeEnum HandlingCode);
    public delegate void SelectSetEventHandler(EventTimingEnum BeforeOrAfter, NameValueMap Context, out HandlingCodeEnum HandlingCode);
    public delegate void CommandEventHandler(string CommandName, NameValueMap Context);

    public partial class ApplicationEvents
    {
        public event EditObjectEventHandler OnNewEditObject;
        public event DocumentEventHandler OnActivateDocument;
        public event DocumentEventHandler OnSaveDocument;

        /// <summary>
        /// The handling code a handler sets is discarded here, so answering kBefore with
        /// kEventCanceled stops nothing, unlike Inventor, where that can cancel the save.
        /// </summary>
        internal void RaiseSaveDocument(_Document document, EventTimingEnum timing) => OnSaveDocument?.Invoke(document, timing, new NameValueMap(), out _);

        internal void RaiseActivateDocument(_Document document)
        {
            foreach (var timing in new[] { EventTimingEnum.kBefore, EventTimingEnum.kAfter })
                OnActivateDocument?.Invoke(document, timing, new NameValueMap(), out _);
        }
    }

    public partial class DocumentEvents
    {
        public event SelectSetEventHandler OnChangeSelectSet;

        internal void RaiseChangeSelectSet()
        {
            foreach (var timing in new[] { EventTimingEnum.kBefore, EventTimingEnum.kAfter })
                OnChangeSelectSet?.Invoke(timing, new NameValueMap(), out _);
        }
    }

    public partial class UserInputEvents
    {
        public event CommandEventHandler OnActivateCommand;
        public event CommandEventHandler OnTerminateCommand;
    }

    public partial class CommandManager
    {
        public UserInputEvents UserInputEvents { get; } = new UserInputEvents();
    }

    public partial class AssemblyEvents
    {
        public event ObjectEventHandler OnDelete;
    }

    public partial class StyleEvents
    {
        public event ObjectEventHandler OnActivateStyle;
    }

    public partial class ModelingEvents
    {
    }

    public partial class Application
    {
        public ApplicationEvents ApplicationEvents { get; } = new ApplicationEvents();
        public CommandManager CommandManager { get; } = new CommandManager();
        public AssemblyEvents AssemblyEvents { get; } = new AssemblyEvents();
        public StyleEvents StyleEvents { get; } = new StyleEvents();
        public ThemeManager ThemeManager { get; } = new ThemeManager();
    }

    public partial class ThemeManager
    {
        /// <summary>
        /// Always starts as LightTheme, and nothing in this stub switches it, whereas Inventor
        /// reports the theme the user has chosen, which can be DarkTheme.
        /// </summary>
        public Theme ActiveTheme { get; } = new Theme { Name = "LightTheme" };
    }

    /// <summary>The host's colour theme: LightTheme or DarkTheme.</summary>
    public partial class Theme
    {
        public string Name { get; set; }
    }

    /// <summary>The selected objects of a document, 1-based.</summary>
    public partial class SelectSet : Items<object>
    {
        private readonly Document document;
        internal SelectSet(Document document) => this.document = document;

        public void Select(object Entity)
        {
            List.Add(Entity);
            document.DocumentEvents.RaiseChangeSelectSet();
        }

        public void SelectMultiple(ObjectCollection Entities)
        {
            List.AddRange(Entities.Cast<object>());
            document.DocumentEvents.RaiseChangeSelectSet();
        }

        public void Clear()
        {
            List.Clear();
            document.DocumentEvents.RaiseChangeSelectSet();
        }
    }
}
