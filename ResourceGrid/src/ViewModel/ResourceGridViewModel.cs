/*
 * Supplies the resource grid with its rows, labels, column visibilities and skill list.
 * ResourceGridDocumentModelTypeFactory maps six document-model entity types to subclasses that add
 * IDataErrorInfo, so grid cells can show each entity's field and entity errors.
 * ResourceGridViewModel collects crews, spares, accessories, vessels and safety items from the
 * document model and keeps only those under one root tag. It exposes them with derived label
 * strings, column visibilities and the distinct skill descriptions. Most user actions are
 * forwarded to the owning control, and exceptions are traced and shown in a message box. Deletions
 * raise ResourceItemDeleted for outside handling.
 */
using Caliburn.Micro;
using Syvenor.DocumentModel;
using Syvenor.DocumentModel.Interfaces;
using ResourceGrid.Annotations;
using OBBEBEX.Shared.MVVMHelper;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Media.Animation;
using System.Xml.Linq;


namespace ResourceGrid.ViewModel
{
    /// <summary>
    /// Matching is by exact type equality, so a type derived from Crew or the others is not wrapped
    /// and falls through to the base factory.
    /// </summary>
    public class ResourceGridDocumentModelTypeFactory : DocumentModelTypeFactory
    {
        #region ClassMethods

        public override Type GetFactoryType ( Type typeBase )
        {
            if ( typeof ( Crew ) == typeBase )
            {
                return typeof ( CrewWrapper );
            }
            if ( typeof ( CrewSkill ) == typeBase )
            {
                return typeof ( CrewSkillWrapper );
            }
            if ( typeof ( Spare ) == typeBase )
            {
                return typeof ( SpareWrapper );
            }
            if ( typeof ( Accessory ) == typeBase )
            {
                return typeof ( AccessoryWrapper );
            }
            if ( typeof ( Vessel ) == typeBase )
            {
                return typeof ( VesselWrapper );
            }
            if ( typeof ( Safety ) == typeBase )
            {
                return typeof ( SafetyWrapper );
            }

            return base.GetFactoryType ( typeBase );
        }

        #endregion ClassMethods
    }

    /// <summary>
    /// The indexer returns the combined error text for one property name and Error returns the
    /// entity-wide errors; these are the two members WPF bindings query when data-error validation
    /// is turned on.
    /// </summary>
    public class CrewWrapper : Crew , IDataErrorInfo
    {
        public CrewWrapper ( IDocumentModel doc , XElement xmlElement ) : base ( doc , xmlElement )
        {
        }

        public string this [ string columnName ]
        {
            get
            {
                return GetCombinedFieldError ( columnName );
            }
        }

        public string Error { get { return GetCombinedEntityErrors (); } }
    }

    /// <summary>
    /// This wrapper takes only the XML element, matching the CrewSkill base constructor, while the
    /// other wrappers also take the document model.
    /// </summary>
    public class CrewSkillWrapper : CrewSkill , IDataErrorInfo
    {
        public CrewSkillWrapper ( XElement xmlElement ) : base ( xmlElement )
        {
        }

        public string this [ string columnName ]
        {
            get
            {
                return GetCombinedFieldError ( columnName );
            }
        }

        public string Error { get { return GetCombinedEntityErrors (); } }
    }

    /// <summary>
    /// Same IDataErrorInfo pattern as CrewWrapper, applied to Spare; Accessory, Vessel and Safety
    /// below follow it too.
    /// </summary>
    public class SpareWrapper : Spare , IDataErrorInfo
    {
        public SpareWrapper ( IDocumentModel doc , XElement xmlElement ) : base ( doc , xmlElement )
        {
        }

        public string this [ string columnName ]
        {
            get
            {
                return GetCombinedFieldError ( columnName );
            }
        }

        public string Error { get { return GetCombinedEntityErrors (); } }
    }

    public class AccessoryWrapper : Accessory , IDataErrorInfo
    {
        public AccessoryWrapper ( IDocumentModel doc , XElement xmlElement ) : base ( doc , xmlElement )
        {
        }

        public string this [ string columnName ]
        {
            get
            {
                return GetCombinedFieldError ( columnName );
            }
        }

        public string Error { get { return GetCombinedEntityErrors (); } }
    }

    public class VesselWrapper : Vessel , IDataErrorInfo
    {
        public VesselWrapper ( IDocumentModel doc , XElement xmlElement ) : base ( doc , xmlElement )
        {
        }

        public string this [ string columnName ]
        {
            get
            {
                return GetCombinedFieldError ( columnName );
            }
        }

        public string Error { get { return GetCombinedEntityErrors (); } }
    }

    public class SafetyWrapper : Safety , IDataErrorInfo
    {
        public SafetyWrapper ( IDocumentModel doc , XElement xmlElement ) : base ( doc , xmlElement )
        {
        }

        public string this [ string columnName ]
        {
            get
            {
                return GetCombinedFieldError ( columnName );
            }
        }

        public string Error { get { return GetCombinedEntityErrors (); } }
    }

    public class ResourceGridViewModel : PropertyChangedBase
    {
        #region Methods

        #region Constructors

        /// <summary>
        /// The owner control, model and root tag are stored first because
        /// InitializeFromDocumentModel reads DocModel and _tagRootTarget to fill Resources.
        /// </summary>
        public ResourceGridViewModel ( ResourceGridCtrl ownerCtrl , IDocumentModel docModel , int tagRootTarget )
        {
            _ownerCtrl = ownerCtrl;
            DocModel = docModel;
            _tagRootTarget = tagRootTarget;

            InitializeFromDocumentModel ();
        }

        #endregion Constructors

        #endregion Methods

        #region Fields

        protected static GUI32.AppFamily _appFamily;
        /// <summary>
        /// Starts empty and is written by SetUserCustomizationXML and
        /// LoadUserCustomizationsXMLFromExternal.
        /// </summary>
        protected string _strUserCustomizationsXML = "";
        protected ResourceGridCtrl _ownerCtrl;
        protected IResourceItem _selectedResource;
        /// <summary>
        /// Tag of the root item; only resources for which HasAncestor returns true for this tag
        /// enter Resources.
        /// </summary>
        protected int _tagRootTarget;
        /// <summary>
        /// Holds null until DetermineFullSkillsCollection first runs, which the constructor
        /// ensures; after that, each call replaces it.
        /// </summary>
        private BindableCollection<string> _skillCollection;

        #endregion Fields

        #region Properties

        #region Accessors

        public IDocumentModel DocModel { get; private set; }

        /// <summary>
        /// Returns the instance itself, giving bindings a named path back to the view model.
        /// </summary>
        public ResourceGridViewModel GridViewModel { get { return this; } }

        /// <summary>
        /// BindingList raises ListChanged on add and remove, so a row removed in DeleteResource
        /// also leaves the bound grid.
        /// </summary>
        public BindingList<IResourceItem> Resources { get; set; } = new BindingList<IResourceItem>();

        #region VisualConfiguration

        /// <summary>
        /// These mode properties are static and raise no change notification, so bindings see the
        /// control's flag as it is when they are evaluated. SyvenorTaroMode is its negation, so
        /// exactly one of the two Visibility properties is Visible.
        /// </summary>
        public static bool SensitivityManagerMode { get { return ResourceGridCtrl.SensitivityManagerMode; } }

        public static Visibility VisibleOnlyForSensitivityManagerMode
        {
            get
            { return SensitivityManagerMode ? Visibility.Visible : Visibility.Collapsed; }
        }

        public static bool SyvenorTaroMode { get { return !SensitivityManagerMode; } }

        public static Visibility VisibleOnlyForSyvenorTaroMode { get { return SyvenorTaroMode ? Visibility.Visible : Visibility.Collapsed; } }

        #endregion VisualConfiguration

        #endregion Accessors

        #endregion Properties

        /// <summary>
        /// Yields IntPtr.Zero when there is no owner control.
        /// </summary>
        public IntPtr Win32Hwnd { get { return _ownerCtrl?.Win32Hwnd ?? IntPtr.Zero; } }

        #region Label/Control Strings

        /// <summary>
        /// The doubled braces escape to literal braces. With a Currency of "$", the result is
        /// "${double:12.2}"; a null DocModel leaves the currency part empty.
        /// </summary>
        public string CurrencyFieldMaskFormat { get { return $"{DocModel?.Currency}{{double:12.2}}"; } }

        /// <summary>
        /// N0 with the invariant culture gives a comma-grouped whole number; a multiplier of 1000
        /// becomes "1,000". The result is null when DocModel is null.
        /// </summary>
        public string CurrencyMultiplierString { get { return DocModel?.CurrencyMultiplier.ToString ( "N0" , System.Globalization.CultureInfo.InvariantCulture ); } }

        public string CurrencyMultiplierSuffix { get { return $"(x {CurrencyMultiplierString})"; } }

        /// <summary>
        /// Chains the pieces above. With Currency "USD" and multiplier 1000, the result is "USD (x
        /// 1,000)".
        /// </summary>
        public string CurrencyWithMultiplierSuffix { get { return $"{DocModel?.Currency} {CurrencyMultiplierSuffix}"; } }

        /// <summary>
        /// Mobilisation time labels use the model's repair data units rather than the currency.
        /// </summary>
        public string MobTimeLowLabel { get { return $"Mob Time Low ({DocModel?.RepairDataUnits})"; } }

        public string MobTimeHighLabel { get { return $"Mob Time High ({DocModel?.RepairDataUnits})"; } }
        /// <summary>
        /// The \n puts the currency suffix on a second header line, as in "Mob/Demob Cost\nUSD (x
        /// 1,000)".
        /// </summary>
        public string MobDemobCostLabel { get { return $"Mob/Demob Cost\n{CurrencyWithMultiplierSuffix}"; } }

        public string HourlyRateLabel { get { return $"Hourly Rate\n{CurrencyWithMultiplierSuffix}"; } }

        public string HourlyRateOverrideLabel { get { return $"Hourly Rate Override\n{CurrencyWithMultiplierSuffix}"; } }

        public string UnitCostLabel { get { return $"Unit Cost\n{CurrencyWithMultiplierSuffix}"; } }

        public string DayRatesLabel { get { return $"Day Rates\n{CurrencyWithMultiplierSuffix}"; } }

        #endregion Label/Control Strings

        #region Visual Control Visibility - Availability Constraint Fields

        /// <summary>
        /// These are plain auto-properties without change notification. In this class only four are
        /// set, once, during initialization; the rest keep default(Visibility), which is Visible.
        /// </summary>
        public Visibility Availability_HourlyShift_ControlsVisibility_Crews { get; set; }
        public Visibility Availability_Seasonal_ControlsVisibility_Crews { get; set; }

        public Visibility Availability_HourlyShift_ControlsVisibility_Accessories { get; set; }
        public Visibility Availability_Seasonal_ControlsVisibility_Accessories { get; set; }

        public Visibility Availability_HourlyShift_ControlsVisibility_Safety { get; set; }
        public Visibility Availability_Seasonal_ControlsVisibility_Safety { get; set; }

        public Visibility Availability_HourlyShift_ControlsVisibility_Vessels { get; set; }
        public Visibility Availability_Seasonal_ControlsVisibility_Vessels { get; set; }

        #endregion Visual Control Visibility - Availability Constraint Fields

        /// <summary>
        /// Assigning through the property also sends a save request to the owner control, whereas
        /// LoadUserCustomizationsXMLFromExternal only stores the text.
        /// </summary>
        public string UserCustomizationsXML { get { return _strUserCustomizationsXML; } set { SetUserCustomizationXML ( value ); } }

        public IResourceItem ActiveRecord
        {
            get
            {
                return _selectedResource;
            }
            set
            {
                // The guard skips the notification when the same item is assigned again.
                if ( value != ActiveRecord )
                {
                    _selectedResource = value;
                    NotifyOfPropertyChange ( () => ActiveRecord );
                }
            }
        }

        /// <summary>
        /// For Resource Grid header combo box selection on Skills column.
        /// </summary>
        public BindableCollection<string> SkillsCollection { get { return _skillCollection ?? DetermineFullSkillsCollection (); } }

        #region Class Delegates and Events

        /// <summary>
        /// Raised only by DeleteResource, and only for a non-null item.
        /// </summary>
        public event ResourceItemDeletedEventHandler ResourceItemDeleted;

        #endregion Class Delegates and Events

        public delegate void ResourceItemDeletedEventHandler ( object sender , ResourceItemDeletedEventArgs e );

        #region Methods

        private void InitializeFromDocumentModel ()
        {
            // All five collections are gathered before filtering, so grid rows follow the order
            // crews, spares, accessories, vessels, safety items.
            var listResources = new List<IResourceItem> ();

            DocModel.Crews.Apply ( r => listResources.Add ( r ) );

            DocModel.Spares.Apply ( r => listResources.Add ( r ) );

            DocModel.Accessories.Apply ( r => listResources.Add ( r ) );

            DocModel.Vessels.Apply ( r => listResources.Add ( r ) );

            DocModel.SafetyItems.Apply ( r => listResources.Add ( r ) );

            // Only items under the root tag are copied into Resources; the rest of the document
            // model is left out of the grid.
            listResources.Where ( r => r.HasAncestor ( _tagRootTarget ) ).Apply ( r => Resources.Add ( r ) );

            // This must run after Resources is filled because it queries Resources to decide which
            // columns show.
            ConfigureInitialAvailabilityConstraintFieldVisibilityState ();

            // Unlike Resources, the skill list comes from every crew in the document model.
            DetermineFullSkillsCollection ();
        }

        /// <summary>
        /// For situations where data does not exist causing entire grid Column to be
        /// collapsed. (We want these columns to display anyway.)
        /// </summary>
        private void ConfigureInitialAvailabilityConstraintFieldVisibilityState ()
        {
            // CREWS
            Availability_Seasonal_ControlsVisibility_Crews = Resources.Any ( r => r is Crew && r.Availability_Seasonal_Defined ) ? Visibility.Visible : Visibility.Collapsed;

            // ACCESSORIES
            Availability_HourlyShift_ControlsVisibility_Accessories = Resources.Any ( r => r is Accessory && r.Availability_HourlyShift_Defined ) ? Visibility.Visible : Visibility.Collapsed;

            // SAFETY
            Availability_HourlyShift_ControlsVisibility_Safety = Resources.Any ( r => r is Safety && r.Availability_HourlyShift_Defined ) ? Visibility.Visible : Visibility.Collapsed;

            // VESSELS
            Availability_HourlyShift_ControlsVisibility_Vessels = Resources.Any ( r => r is Vessel && r.Availability_HourlyShift_Defined ) ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Called initially and then as changes are made.
        /// For use with Resource Grid header combo box selection on Skills column.
        /// </summary>
        public BindableCollection<string> DetermineFullSkillsCollection ()
        {
            // Duplicates are removed with the default, case-sensitive string comparison, so
            // "Welder" and "welder" would both remain.
            var skillCollection = DocModel
                                   .Crews
                                   .SelectMany ( c => c.Skills )
                                   .ToList ()
                                   .Select ( s => s.Description )
                                   .Distinct ()
                                   .ToList ();

            // A new collection replaces the old one rather than being edited in place, so the
            // notification below is what lets bindings pick up the new instance.
            _skillCollection = new BindableCollection<string> ( skillCollection );

            NotifyOfPropertyChange ( () => SkillsCollection );

            return _skillCollection;
        }

        #endregion Methods

        #region Custom Code

        public void PerformPostDataLoadInitialization ()
        {
        }

        public void SelectResourceInGrid ( int tagSelectResource )
        {
            try
            {
                // SingleOrDefault throws when two resources share the tag, and the empty catch
                // then leaves ActiveRecord unchanged; a tag with no match also leaves it
                // unchanged.
                var resource = Resources.SingleOrDefault ( r => r.Tag == tagSelectResource );
                if ( resource != null )
                {
                    ActiveRecord = resource;
                }
            }
            catch ( Exception )
            {
            }
        }

        public void PostCommandToCommandSource ( uint cmdID )
        {
            try
            {
                // With no owner control this does nothing. Errors raised by the control are traced
                // and shown in a message box titled with the product name.
                _ownerCtrl?.PostCommandToCommandSource ( cmdID );
            }
            catch ( Exception exception )
            {
                Trace.WriteLine ( exception.Message + exception.StackTrace );
                MessageBox.Show ( exception.Message , ResourceGridCtrl.ProductName );
            }
        }

        /// <summary>
        /// Carries the removed item to ResourceItemDeleted handlers.
        /// </summary>
        public class ResourceItemDeletedEventArgs : EventArgs
        {
            public IResourceItem DeletedResource
            {
                get;
                set;
            }

            public ResourceItemDeletedEventArgs ( IResourceItem resource )
            {
                DeletedResource = resource;
            }
        }

        public void DeleteResource ( IResourceItem resourceItem )
        {
            try
            {
                // Remove returns false without throwing for an item not in the list. The event
                // below still fires for such an item as long as it is non-null.
                Resources.Remove ( resourceItem );

                // Add IResourceItem here for external framework handling
                if ( resourceItem != null )
                {
                    ResourceItemDeleted?.Invoke ( this , new ResourceItemDeletedEventArgs ( resourceItem ) );
                }
            }
            catch ( Exception exception )
            {
                Trace.WriteLine ( exception.Message + exception.StackTrace );
                MessageBox.Show ( exception.Message , ResourceGridCtrl.ProductName );
            }
        }

        /// <summary>
        /// Searches only crews in Resources and returns null when none holds the skill.
        /// </summary>
        public Crew GetCrewFromSkill ( ICrewSkill skill )
        {
            return Resources
                        .OfType<Crew> ()
                        .FirstOrDefault ( c => c.Skills.Contains ( skill ) );
        }

        public void DeleteSkill ( ICrewSkill skillDelete )
        {
            try
            {
                // A skill whose crew is not in Resources is skipped. The list is rebuilt either
                // way, so the Skills header combo drops a description once no crew has it.
                GetCrewFromSkill ( skillDelete )?.DeleteSkill ( skillDelete );

                DetermineFullSkillsCollection ();
            }
            catch ( Exception exception )
            {
                Trace.WriteLine ( exception.Message + exception.StackTrace );
                MessageBox.Show ( exception.Message , ResourceGridCtrl.ProductName );
            }
        }

        public void DisplaySelectResource ( IResourceItem resource )
        {
            try
            {
                // _ownerCtrl is used without a null check here. A missing owner therefore ends in
                // the catch block, and the resulting message is shown to the user.
                _ownerCtrl.DisplaySelectResource ( resource );
            }
            catch ( Exception exception )
            {
                Trace.WriteLine ( exception.Message + exception.StackTrace );
                MessageBox.Show ( exception.Message , ResourceGridCtrl.ProductName );
            }
        }

        public void ShowProperties ( IResourceItem resource , string strTab = "" )
        {
            try
            {
                // strTab defaults to an empty string and is passed to the owner control unchanged.
                _ownerCtrl.ShowProperties ( resource , strTab );
            }
            catch ( Exception exception )
            {
                Trace.WriteLine ( exception.Message + exception.StackTrace );
                MessageBox.Show ( exception.Message , ResourceGridCtrl.ProductName );
            }
        }

        public void SetUserCustomizationXML ( string strUserCustomizationsXML )
        {
            try
            {
                // The field is set before the save request, so the property returns the new XML
                // even when the request throws.
                _strUserCustomizationsXML = strUserCustomizationsXML;
                _ownerCtrl.SaveUserCustomizationRequest ( strUserCustomizationsXML );
            }
            catch ( Exception exception )
            {
                Trace.WriteLine ( exception.Message + exception.StackTrace );
                MessageBox.Show ( exception.Message , ResourceGridCtrl.ProductName );
            }
        }

        /// <summary>
        /// For setting customizations externally when the framework or grid lifetime is
        /// outside the usual load-save process.
        /// </summary>
        public void LoadUserCustomizationsXMLFromExternal ( string strUserCustomizationsXML )
        {
            try
            {
                // Only the stored text changes; no save request goes to the owner control.
                _strUserCustomizationsXML = strUserCustomizationsXML;
            }
            catch ( Exception exception )
            {
                Trace.WriteLine ( exception.Message + exception.StackTrace );
                MessageBox.Show ( exception.Message , ResourceGridCtrl.ProductName );
            }
        }

        public void SetSelection ( List<int> listSelectedResourceTags )
        {
            try
            {
                // Selection by tag is left to the owner control, and ActiveRecord is not changed
                // here.
                _ownerCtrl.SetSelection ( listSelectedResourceTags );
            }
            catch ( Exception exception )
            {
                Trace.WriteLine ( exception.Message + exception.StackTrace );
                MessageBox.Show ( exception.Message , ResourceGridCtrl.ProductName );
            }
        }

        #endregion Custom Code
    }
}
