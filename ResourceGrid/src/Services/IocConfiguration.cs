/*
 * Builds a MEF composition container over the DocumentModelPCL*.dll assemblies and uses it to fill
 * the imported DocumentModel property. The constructor runs Register, so the container exists
 * before Resolve is called. Resolve composes this instance, and Release disposes the container.
 */
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Registration;
using System.Reflection;
using Syvenor.DocumentModel.Interfaces;
using ResourceGrid.ViewModel;

namespace ResourceGrid.Services
{
    public class IocConfiguration
    {
        #region Properties

        [Import]
        public IDocumentModel DocumentModel
        {
            get;
            set;
        }

        #endregion Properties

        #region Fields

        private CompositionContainer _container;

        #endregion Fields

        #region Constructors

        public IocConfiguration ()
        {
            Register ();
        }

        #endregion Constructors

        #region Methods

        public void Register ()
        {
            var builder = new RegistrationBuilder ();

            builder
                   .ForTypesDerivedFrom<IDocumentModel> ()
                   .Export ()
                   .SetCreationPolicy ( CreationPolicy.NonShared );

            // "." is taken relative to the process working directory, which is not necessarily the
            // executable's folder, and only file names matching the pattern are scanned.
            var cat1 = new DirectoryCatalog ( ".", "DocumentModelPCL*.dll" );
            var cat = new AggregateCatalog ( cat1 );

            // DisableSilentRejection makes a missing or ambiguous export raise a
            // CompositionException instead of the part being quietly dropped. IsThreadSafe lets
            // the container be used from more than one thread.
            _container = new CompositionContainer ( cat , CompositionOptions.DisableSilentRejection | CompositionOptions.IsThreadSafe );

            // The grid's type factory goes to the document model's importing constructor, so the
            // model builds the IDataErrorInfo wrappers that show its validation in the grid.
            _container.ComposeExportedValue<IDocumentModelTypeFactory> ( new ResourceGridDocumentModelTypeFactory () );
        }

        public void Resolve ()
        {
            try
            {
                _container.ComposeParts ( this );
            }
            catch ( CompositionException )
            {
                throw;
            }
            catch ( ReflectionTypeLoadException )
            {
                throw;
            }
        }

        public void Release ()
        {
            _container.Dispose ();
        }

        #endregion Methods
    }
}
