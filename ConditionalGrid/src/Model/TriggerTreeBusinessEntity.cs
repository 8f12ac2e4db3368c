/*
 * Gives trigger-tree nodes shared defaults: a subclass must supply only the caption, while text
 * properties read as empty strings and the three indicators read as Collapsed until overridden.
 */
using System.Windows;
using System.Diagnostics;

namespace ConditionalGrid.Model
{
    public abstract class TriggerTreeBusinessEntity : TreeCompatibleBusinessEntity
    {
        // Map to node caption.
        public abstract string NodeTitle { get; }

        /// <summary>
        /// The setter discards its value, so the getter still returns an empty string unless a
        /// subclass overrides both accessors.
        /// </summary>
        public virtual string Parent
        {
            // DebuggerStepThrough makes the debugger step over these trivial accessors.
            [DebuggerStepThrough]
            get { return ""; }

            [DebuggerStepThrough]
            set { }

        }

        public virtual string Hierarchy
        {
            [DebuggerStepThrough]
            get { return ""; }

            [DebuggerStepThrough]
            set { }
        }

        public virtual string TooltipText
        {
            [DebuggerStepThrough]
            get { return ""; }

            [DebuggerStepThrough]
            set { }
        }

        /// <summary>
        /// Uses the WPF resource path form, naming the ConditionalGridCtrl assembly and a file in
        /// its Resources folder.
        /// </summary>
        public virtual string Icon
        {
            [DebuggerStepThrough]
            get { return "/ConditionalGridCtrl;component/Resources/Empty.bmp"; }
        }

        /// <summary>
        /// Collapsed takes no layout space, unlike Hidden, so the slot vanishes by default.
        /// </summary>
        public virtual Visibility IconVisibility
        {
            [DebuggerStepThrough]
            get { return Visibility.Collapsed; }
        }

        public virtual Visibility IsTriggerDropVisibility
        {
            [DebuggerStepThrough]
            get { return Visibility.Collapsed; }


        }
        public virtual Visibility IsCircularVisibility
        {
            [DebuggerStepThrough]
            get { return Visibility.Collapsed; }
        }


        //Constructor
        public TriggerTreeBusinessEntity (ITreeHostingViewModel model, TreeCompatibleBusinessEntity parent) : base (model, parent) {}
    }                             
}
