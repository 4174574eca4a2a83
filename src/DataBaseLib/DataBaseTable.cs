namespace DataBaseLib
{
    public abstract class DataBaseTable
    {
        // the database whose localized texts the rows show
        internal static DataBase DataBase;

        public int Index;

        protected static string GetText(int textIndex)
        {
            return DataBase.GetLocalizedText(textIndex);
        }
    }
}
