/*
 * Row from the QUESTREQUIRES page. Its type, comparison and requirement are all raw strings that
 * other code must interpret.
 */
using ExportLib;

namespace ConcreteSharedLogic.src.Items
{
    [GooglePageRef("QUESTREQUIRES")]
    public class QuestRequiresConfig
    {
        public string QuestId;
        public string QuestRequiresType;
        public string CompareType;
        public string Requirement;
    }
}
