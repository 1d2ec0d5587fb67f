/*
 * Reads and writes code tables and their codes in the local store, each call in its own unit of
 * work. The lookups return the first row that matches by table Name or by code Value, and they
 * turn any exception into a logged null, so a caller cannot tell a missing table from a failed
 * query. AddCodeTables replaces stored tables wholesale with the copies it is given.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using au.com.pelreza.mobile.codetablemanagement;
using Catnap;
using Catnap.Citeria.Conditions;
using Mivoza.Runtime.Logging;

namespace WorkForce
{
    public class CodeTableRepository
    {
        public CodeTableRepository()
            : base()
        { }

        /// <summary>
        /// Returns the first table whose Name equals the argument, or null when none matches or the
        /// query throws.
        /// </summary>
        public static CodeTables GetCodeTable(string codeTableName)
        {
            CodeTables codeTables = null;

            try
            {
                using (var uow = UnitOfWork.Start())
                {
                    ICriteria<CodeTables> criteria = Criteria
                        .For<CodeTables>()
                        .Equal(x => x.Name, codeTableName);

                    IList<CodeTables> codeTablesList = uow.Session.List(criteria);

                    if (codeTablesList != null && codeTablesList.Count > 0)
                    {
                        codeTables = codeTablesList.First();
                    }

                }
            }
            catch (Exception e)
            {
                Log.LogError(e);
                return null;
            }

            return codeTables;
        }

        /// <summary>
        /// Searches every code by its Value field across all tables. If several codes share a
        /// value, the first one the query returns is used.
        /// </summary>
        public static Code GetCodeByName(string codeName)
        {
            Code code = null;

            try
            {
                using (var uow = UnitOfWork.Start())
                {
                    ICriteria<Code> criteria = Criteria
                        .For<Code>()
                        .Equal(x => x.Value, codeName);

                    IList<Code> codeList = uow.Session.List(criteria);

                    if (codeList != null && codeList.Count > 0)
                    {
                        code = codeList.First();
                    }

                }
            }
            catch (Exception e)
            {
                Log.LogError(e);
                return null;
            }

            return code;
        }

        /// <summary>
        /// For each incoming table, deletes every stored table with the same Name and then saves
        /// the new one, so several stored tables with one name shrink to the single incoming copy.
        /// It stops at the first exception and returns false, leaving later tables unprocessed. An
        /// empty array returns true without touching the store.
        /// </summary>
        public static bool AddCodeTables(CodeTables[] tables)
        {
            using (var uow = UnitOfWork.Start())
            {
                foreach (CodeTables table in tables)
                {
                    try
                    {
                        ICriteria<CodeTables> criteria = Criteria
                            .For<CodeTables>()
                            .Equal(x => x.Name, table.Name);

                        IList<CodeTables> codeTablesList = uow.Session.List(criteria);

                        // for each table - delete the table if it exists and then insert it with the new content...
                        if (codeTablesList != null && codeTablesList.Count > 0)
                        {
                            foreach (CodeTables t in codeTablesList)
                            {
                                uow.Session.Delete(t);
                            }
                            Log.LogInfo("Replaced Code Table " + table.Name);
                        }
                        else
                        {
                            Log.LogInfo("Adding Code Table " + table.Name);
                        }

                        // The save comes after the deletes, so the new copy is not removed along
                        // with the old rows.
                        uow.Session.SaveOrUpdate(table);  // now insert the code table into the database
                    }
                    catch (Exception e)
                    {
                        Log.LogError(e);
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// First throws on an empty result, and the catch turns that into a logged null, so an
        /// unknown table name gives null rather than an empty array.
        /// </summary>
        public static Code[] getCodes(string codeTableName)
        {
            CodeTables codeTables = null;
            try
            {
                using (var uow = UnitOfWork.Start())
                {
                    ICriteria<CodeTables> criteria = Criteria
                        .For<CodeTables>()
                        .Equal(x => x.Name, codeTableName);

                    IList<CodeTables> codeTablesList = uow.Session.List(criteria);

                    // should only find one table
                    codeTables = codeTablesList.First();
                }
            }
            catch (Exception e)
            {
                Log.LogError(e);
                return null;
            }

            return codeTables.Codes.ToArray();
        }
    }
}
