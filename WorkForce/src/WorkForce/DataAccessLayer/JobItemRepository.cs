/*
 * Reads and writes job items, item types and their attribute definitions through Catnap units of
 * work. Each public method opens and disposes its own unit of work, except the Save overload that
 * takes one, which JobLocationRepository.Save also calls inside its own. Item types are matched on
 * MivozaItemTypeId rather than their local id, so saving an item or a list of types reuses a
 * stored row instead of adding another. The methods that start from a child id run a scalar SQL
 * query for the parent's foreign key, then load the parent by that key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Catnap;
using Catnap.Citeria.Conditions;
using au.com.pelreza.mobile.taskmanagement;

using au.com.pelreza.mobile.attributemanagement;

using au.com.pelreza.mobile;
using Mivoza.Runtime.Logging;

namespace WorkForce.DataAccessLayer
{
    public class JobItemRepository
    {
        /// <summary>
        /// Matches stored item types on their Mivoza id. GetItemTypeByMivozaID uses it for every
        /// upsert lookup.
        /// </summary>
        private class ItemTypeCriteria : Criteria<ItemType>
        {
            public ItemTypeCriteria ItemTypeByMivozaItemTypeID(int MivozaItemTypeId)
            {
                Equal("MivozaItemTypeId", MivozaItemTypeId);
                return this;
            }
        }

        /// <summary>
        /// Matches stored attribute definitions on their Guid column.
        /// </summary>
        private class ItemTypeAttributeDefinitionCriteria : Criteria<ItemTypeAttributeDefinition>
        {
            public ItemTypeAttributeDefinitionCriteria ItemTypeAttributeDefinitionByGuid(string guid)
            {
                Equal("Guid", guid);
                return this;
            }
        }

        public JobItemRepository() 
        {

        }

        /// <summary>
        /// The list is read inside a short unit of work and returned after that unit of work is
        /// disposed.
        /// </summary>
        public static IList<JobItem> GetJobItems()
        {
            IList<JobItem> items = null;

            using (IUnitOfWork uow = UnitOfWork.Start())
            {
                items = uow.Session.List<JobItem>();
            }

            return items;
        }

        public static JobItem GetJobItem(int jobItemId)
        {
            JobItem item = null;

            using (IUnitOfWork uow = UnitOfWork.Start())
            {
                item = uow.Session.Get<JobItem>(jobItemId);
            }

            return item;
        }

        /// <summary>
        /// Returns null when the item exists but its location belongs to another job, because the
        /// join requires both ids to match.
        /// </summary>
        public static JobItem GetJobItem(int jobItemId, int jobId)
        {
            JobItem item = null;

            using (IUnitOfWork uow = UnitOfWork.Start())
            {   
                // JobItems holds no job id: the item's location must belong to the job.
                List<JobItem> jobItems = uow.Session.List<JobItem>(new DbCommandSpec()
                    .SetCommandText("select ji.* from JobItems ji inner join JobLocations jl on jl.JobLocationId = ji.JobLocation_Id where ji.JobItemId = @itemIdParam and jl.Job_id = @jobIdParam")
                    .AddParameter(itemIdParam => jobItemId).AddParameter(jobIdParam => jobId));
                if (jobItems != null && jobItems.Count > 0)
                {
                    item = jobItems[0];
                }
            }

            return item;
        }

       /// <summary>
       /// Within one unit of work, each attribute value's definition is written first, then the
       /// item type is resolved, then the item itself. The definitions and the type are therefore
       /// stored before the item that refers to them.
       /// </summary>
       public static void Save(JobItem item)
       {
            using (IUnitOfWork uow = UnitOfWork.Start())
            {
                foreach (JobItemAttributeValue attVal in item.AttributeValues)
                {
                    uow.Session.SaveOrUpdate(attVal.MyAttributeDefinition);
                }

                if (item.MyItemType != null)
                {
                    // Item types are keyed by their Mivoza id. When one is already stored, the
                    // item is pointed at that instance instead of saving the incoming copy. This
                    // avoids a second row for the same id.
                    ItemType itemType = GetItemTypeByMivozaID(item.MyItemType.MivozaItemTypeId, uow);
                    if (itemType == null) {
                        uow.Session.SaveOrUpdate(item.MyItemType);                    
                    }
                    else {
                        item.MyItemType = itemType;

                    }
                }
                uow.Session.SaveOrUpdate(item);
            }
       }

        /// <summary>
        /// Each attribute value is deleted through JobItemAttributeRepository before this method
        /// opens its own unit of work, so those deletes are not part of it. The item row is then
        /// deleted by its id. Its item type is left in place.
        /// </summary>
        public static void Delete(JobItem item)
        {
           foreach (JobItemAttributeValue attVal in item.AttributeValues)
           {
               JobItemAttributeRepository.Delete( attVal );
           }


           using (IUnitOfWork uow = UnitOfWork.Start())
           {
               uow.Session.Delete<JobItem>(item.JobItemId);
           }
        }

        public static List<ItemType> GetItemTypes()
        {
            List<ItemType> itemTypes = null;
            using (IUnitOfWork uow = UnitOfWork.Start())
            {    
                itemTypes = uow.Session.List<ItemType>();
            }

            return itemTypes;
        }
        /// <summary>
        /// All types go through one unit of work with saveIfExists true. A type that is already
        /// stored is always rewritten with the incoming data under its stored ItemTypeId.
        /// </summary>
        public static void Save(List<ItemType> itemTypes)
        {
            using (IUnitOfWork uow = UnitOfWork.Start())
            {
                foreach (ItemType itemType in itemTypes)
                {
                    Save(itemType, uow, true);
                }
            }
            
        }

        /// <summary>
        /// Opens a unit of work just for this one upsert.
        /// </summary>
        public static void Save(ItemType itemType, bool saveIfExists)
        {
            using (IUnitOfWork uow = UnitOfWork.Start())
            {
                Save(itemType, uow, saveIfExists);
            }
        }

        /// <summary>
        /// Upsert keyed on MivozaItemTypeId. A type not yet stored is always written. A stored one
        /// takes the local ItemTypeId, so the save updates that row. Its attribute definitions take
        /// the ids of stored definitions with the same Guid. It is then written only when
        /// saveIfExists is true or an incoming definition has no stored match. Example: the stored
        /// type has definitions A and B. Incoming A, B with saveIfExists false writes nothing;
        /// incoming A, C writes the type.
        /// </summary>
        public static void Save(ItemType itemType, IUnitOfWork uow, bool saveIfExists)
        {
            ItemType itemTypeDB = GetItemTypeByMivozaID(itemType.MivozaItemTypeId, uow);
            if (itemTypeDB != null)
            {
                // This id, and the definition ids set below, are copied onto the caller's objects
                // even when nothing is written in the end.
                itemType.ItemTypeId = itemTypeDB.ItemTypeId;
                bool hasNewDefinition = false;

                if (itemType.AttributeDefinitions != null && itemType.AttributeDefinitions.Count > 0)
                {
                    foreach (ItemTypeAttributeDefinition def in itemType.AttributeDefinitions)
                    {
                        // Definitions are matched on Guid against those of the stored type. An
                        // incoming definition that takes a stored id is updated in place rather
                        // than inserted again.
                        ItemTypeAttributeDefinition storedDef = itemTypeDB.AttributeDefinitions.Find(new Predicate<ItemTypeAttributeDefinition>(ad => ad.Guid == def.Guid));
                        if (storedDef != null)
                        {
                            def.ItemTypeAttributeDefinitionId = storedDef.ItemTypeAttributeDefinitionId;
                        }
                        else
                        {
                            hasNewDefinition = true;
                        }
                    }
                }
                if (saveIfExists || hasNewDefinition)
                {
                    uow.Session.SaveOrUpdate(itemType);
                }
            }
            else
            {
                uow.Session.SaveOrUpdate(itemType);
            }
        }


        /// <summary>
        /// Returns the first definition with this Guid. It returns null both when none exists and
        /// when the query throws, and the exception is logged.
        /// </summary>
        private static ItemTypeAttributeDefinition GetAttributeDefinitionByGuid(string guid, IUnitOfWork uow) {
            ItemTypeAttributeDefinition attributeDefinition = null;
            try
            {  
                ItemTypeAttributeDefinitionCriteria itadCriteria = new ItemTypeAttributeDefinitionCriteria().ItemTypeAttributeDefinitionByGuid(guid);
                List<ItemTypeAttributeDefinition> results = uow.Session.List<ItemTypeAttributeDefinition>(itadCriteria);
                if (results != null && results.Count > 0)
                {
                   attributeDefinition = results[0];
                }
                else
                {
                    attributeDefinition = null;
                }
            }
            catch (Exception e)
            {
                Log.LogErrorStr("Cannot GetAttributeDefinitionByGuid", e);
                attributeDefinition = null;
            }
            return attributeDefinition;
        }



        /// <summary>
        /// Returns the first stored type with this Mivoza id. A failed query is logged and gives
        /// null just like no match, so Save then writes the incoming type as a new row.
        /// </summary>
        private static ItemType GetItemTypeByMivozaID(int MivozaItemTypeId, IUnitOfWork uow)
        {
            ItemType itemType = null;
            try
            {
                ItemTypeCriteria itCriteria = new ItemTypeCriteria().ItemTypeByMivozaItemTypeID(MivozaItemTypeId);
                List<ItemType> results = uow.Session.List<ItemType>(itCriteria);
                if (results != null && results.Count > 0)
                {
                    itemType = results[0];
                }
                else
                {
                    itemType = null;
                }
            }
            catch (Exception e)
            {
                Log.LogErrorStr("Cannot GetItemTypeByMivozaID", e);
                itemType = null;
            }
            return itemType;
        }

        /// <summary>
        /// Opens a unit of work for the lookup and returns the result after the unit of work is
        /// disposed.
        /// </summary>
        public static ItemType GetItemTypeByMivozaID(int MivozaItemTypeId)
        {
            ItemType itemType = null;
            using (IUnitOfWork uow = UnitOfWork.Start())
            {
                itemType = GetItemTypeByMivozaID(MivozaItemTypeId, uow);    
            }
            return itemType;
        }

        /// <summary>
        /// Looks up the owning item's id from the attribute value row, then loads that item in the
        /// same unit of work. If no row matches, ExecuteScalar yields null and Convert.ToInt32
        /// turns that into 0, so the item is requested with id 0.
        /// </summary>
        public static JobItem GetJobItemForJobItemAttributeValueId(int jobItemAttributeValueId)
        {
            JobItem returnJobItem = null;
            using(IUnitOfWork uow = UnitOfWork.Start())
            {
                DbCommandSpec command = new DbCommandSpec()
                                            .SetCommandText("select jiav.JobItem_Id from JobItemAttributeValues jiav "
                                                +" where jiav.JobItemAttributeValueId = @jobItemValueAttributeIdParam")
                                            .AddParameter(jobItemValueAttributeIdParam => jobItemAttributeValueId);

                object returnValue = uow.Session.ExecuteScalar(command);
                int jobItemId = Convert.ToInt32(returnValue);
                returnJobItem = uow.Session.Get<JobItem>(jobItemId);
            }
            return returnJobItem;
        }


        /// <summary>
        /// Reads the item's JobLocation_Id, then loads that location in the same unit of work. If
        /// no item row exists, the converted id is 0, just as in the attribute lookup above.
        /// </summary>
        public static JobLocation GetJobLocationFromJobItemId(int jobItemId)
        {
            JobLocation returnJobLocation = null;
            using (IUnitOfWork uow = UnitOfWork.Start())
            {
                DbCommandSpec command = new DbCommandSpec()
                                            .SetCommandText("select ji.JobLocation_Id from JobItems ji where ji.JobItemId = @JobItemIdParam")
                                            .AddParameter(JobItemIdParam => jobItemId);

                object returnValue = uow.Session.ExecuteScalar(command);
                int jobLocationId = Convert.ToInt32(returnValue);
                returnJobLocation = uow.Session.Get<JobLocation>(jobLocationId);
            }
            return returnJobLocation;
        }

        
    }
}
