/*
 * Namespaces that BatchRunViewModel imports; nothing in them is used.
 */
namespace SimManager.Model.DataAccessLayer
{
}

namespace SimManager.Model.Reporting
{
}
