/*
 * Describes a setting with an id, a description, a text value and a flag marking it as global.
 */
namespace DraviNix.GenericData
{
    public interface IParameter
    {
        #region properties
        int ParameterID { get; set; }
        string Description { get; set; }
        string ParameterValue { get; set; }
        bool IsGlobalParameter { get; set; }
        #endregion properties
    }
}
