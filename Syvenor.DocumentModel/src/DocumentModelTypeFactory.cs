using System;
using Syvenor.DocumentModel.Interfaces;

namespace Syvenor.DocumentModel
{
    /// <summary>
    /// Factory for DocumentModel types, allowing runtime substitution of documents model's types with derived types.
    /// </summary>
    public class DocumentModelTypeFactory : IDocumentModelTypeFactory
    {
       /// <summary>
       /// Base factory does not perform any actual conversions, it just returns the same type it was passed.
       /// </summary>
        public virtual Type GetFactoryType(Type typeBase)
        {
            return typeBase;
        }

        public object CreateItemOfType(Type typeBase, params object[] parameters)
        {
            // The parameters must match a constructor on the substituted type, not only on the
            // base type, or Activator throws.
            return Activator.CreateInstance(GetFactoryType(typeBase), parameters);
        }
    }
}
