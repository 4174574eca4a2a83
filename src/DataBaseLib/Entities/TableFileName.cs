namespace DataBaseLib.Entities
{
    // the table files that DataBase loads from its path
    public static class TableFileName
    {
        public const string Level = "level_table.xml";
        public const string Sublevel = "sublevel_table.xml";
        public const string Bonus = "bonus_table.xml";
        public const string Question = "question_table.xml";
    }
}
