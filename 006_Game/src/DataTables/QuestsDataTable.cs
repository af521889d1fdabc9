/*
 * Loads quest definitions from a CRM table. Each row becomes an instance of the QuestData subclass
 * its type column names, and these instances are kept by Id in Quests. After a refresh the quests
 * are grouped by their Template. Inside a FinishedBootstrap callback each quest is assigned to its
 * group, and in a nested callback each group fills and validates its own quests. Finally every
 * group's quests are split by exact runtime type, and each batch is passed to a static Validate
 * method found by reflection on that type, together with the full quest set.
 */
using Game.DataTables.Quests;
using Ixtarex.Aspects;
using Ixtarex.CaptainPlanet;
using Ixtarex.Engine;
using Ixtarex.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Game.DataTables
{
    [Ixtarex.Engine.Component("DataTables/QuestsDataTable", false)]
    public class QuestsDataTable : Ixtarex.CaptainPlanet.CrmTableComponent, IFastAccess
    {
        public static Type[] questDataTypes;

        private Dictionary<string, QuestData> quests;
        public IReadOnlyDictionary<string, QuestData> Quests => quests;

        static QuestsDataTable()
        {
            Assembly asm = Assembly.GetExecutingAssembly();
            // Runs once per type load; IsAssignableFrom also matches QuestData itself and any
            // abstract subclass, so the list holds more than just the concrete quest types.
            questDataTypes = asm.GetTypes().Where(type => typeof(QuestData).IsAssignableFrom(type)).ToArray();
        }

        protected override void OnTableRefreshed()
        {
            base.OnTableRefreshed();
            // Each read of value parses Rows anew, which is why the result is kept in quests and
            // used from there.
            quests = value as Dictionary<string, QuestData>;
            // The as-cast gives null when the parse value is not a Dictionary<string, QuestData>;
            // the error is logged and the refresh stops before any grouping.
            if (quests == null)
            {
                Log.Error("DataTables Error - The parse value of QuestsDataTable is expected to be of type Dictionary<string,QuestData>\nActual type:" + (value != null ? value.GetType().ToString() : "null"));
                return;
            }
            //Quest groups: Same behaviour but with Templates
            Dictionary<GroupTemplate, Dictionary<string, QuestData>> questsGroups =
            quests
                .GroupBy(pair => pair.Value.Template)
                .ToDictionary(pairs => pairs.Key,
                              pairs => pairs.ToDictionary(subPair => subPair.Key,
                                                          subPair => subPair.Value));


            Ixtarex.Engine.Template.TemplatesDataTablesRecord.FinishedBootstrap.AttemptCall(
                null,
                () =>
                {

                    //Assign the "group ID" to every quest
                    foreach (var group in questsGroups.Keys)
                    {
                        foreach (var keyValuePair in questsGroups[group])
                        {
                            // Every quest of every group is assigned before the nested callback
                            // below runs AssignValues and Validate on them.
                            Ixtarex.Engine.Template.TemplatesDataTablesRecord.AssignQuest(keyValuePair.Value, group);
                        }
                    }

                    //Validate things after all templates have been written
                    Ixtarex.Engine.Template.TemplatesDataTablesRecord.FinishedBootstrap.AttemptCall(
                        null,
                        () =>
                        {
                            foreach (var group in questsGroups.Keys)
                            {
                                foreach (var questData in questsGroups[group].Values)
                                {
                                    // The try sits around each quest, so a quest that throws is
                                    // logged and the remaining quests of all groups are still
                                    // processed.
                                    try
                                    {
                                        group.AssignValues(questData);
                                        questData.Validate(group);
                                    }
                                    catch (Exception e)
                                    {
                                        Log.Error("DataTables Error - " + e.Message);
                                    }
                                }
                            }
                        }
                    );

                    // For each group and each known quest type, only quests whose runtime type
                    // equals that type exactly are gathered, so a subclass's quests never land in
                    // its base type's batch; empty batches return early in Validate.
                    questsGroups
                    .ToList()

                    //Separate each quest group for specific quest type
                    .ForEach(questGroupPair =>
                             questDataTypes.ForEach(questDataType =>
                                                    questGroupPair.Value
                                                    .Where(keyValData => keyValData.Value.GetType() == questDataType)
                                                    .ToDictionary(keyValData => keyValData.Key,
                                                                  keyValData => keyValData.Value)
                                                    .Apply(dict => Validate(dict))
                                                   )
                            );
                });
        }

        /// <summary>
        /// Calls the batch's own static validation: the method is looked up on the runtime type of
        /// the batch's first quest, so all quests in the batch must share that type.
        /// </summary>
        private void Validate(Dictionary<string, QuestData> quests)
        {
            if(quests.Count <= 0)
            {
                return;
            }

            // The method must be public, named Validate, take two parameters and have exactly one
            // of them typed Dictionary<string, QuestData>; First throws when no method matches.
            var methodInfo = quests.First().Value.GetType().GetMethods()
                .First(method =>
                       method.Name == "Validate" &&
                       method.GetParameters().Count() == 2 &&
                       method.GetParameters().Count(parmInfo => parmInfo.ParameterType == typeof(Dictionary<string, QuestData>)) == 1
                );

            // Invoked with a null target, so the matched method must be static; the second
            // argument is the full Quests dictionary, read through reflection.
            methodInfo.Invoke(
                null, 
                new object[] { 
                    quests,
                    typeof(QuestsDataTable).GetProperty("Quests")
                                           .DebugLogNonNullResult("Couldn't find \"Quests\" property in DataTables")
                                           .GetValue(this, null)
                }
            );
        }

        [FastToken(631678501, 0)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            base.SetFastValue(token, level, value);
        }

        /// <summary>
        /// The table's parse value: the rows under their "Id", each read as the quest data type
        /// its "Type" column names with the data suffix ("WinLevelsUsingCharacter" is a
        /// WinLevelsUsingCharacterQuestData); a row of no such type is left out.
        /// </summary>
        private object value => Rows
            .Select(row => (Row: row, Type: questDataTypes.FirstOrDefault(type => type.Name == (string)row["Type"] + "QuestData")))
            .Where(row => row.Type != null)
            .ToDict(row => (string)row.Row["Id"], row => (QuestData)row.Row.ToObject(row.Type));
    }
}
