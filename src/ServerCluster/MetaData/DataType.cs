namespace PELDEBEX.ServerCluster.MetaData
{
    /// <summary>
    /// The kind of value a custom field holds. A multiple-select list holds an <c>IList&lt;string&gt;</c>;
    /// the other names of that kind are kept for the code that uses them.
    /// </summary>
    public enum DataType
    {
        Text = 0,
        MultipleSelectList = 1,
        MULTISELECT = MultipleSelectList,
        MultiChoice = MultipleSelectList,
        SELECT_LIST = MultipleSelectList
    }
}
