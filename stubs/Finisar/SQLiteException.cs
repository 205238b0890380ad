// Stand-in for the outside library Finisar.SQLite: SQLiteException, the error of a database call (here: a locked database).
using System;

namespace Finisar.SQLite
{
    [Serializable]
    public class SQLiteException : Exception
    {
        public SQLiteException(string message) : base(message)
        {
        }
    }
}
