// Stand-in for the older version's game server: crafting from the person's item data by the recipes of content.json.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace OldGameServer
{
    internal sealed partial class CommandHandler
    {
        private object[] VerifyWorkbenches(Session session, JObject b)
        {
            Person person = PersonOf(session, b);
            person.Workbenches = (int)Long(b, "enableWorkbenches");
            return new object[] { new { workbenchesId = person.Workbenches } };
        }

        private object[] VerifyCraftIngridients(Session session, JObject b)
        {
            Person person = PersonOf(session, b);
            int craftId = (int)Long(b, "craftId");
            Verify(person, craftId, (int)Long(b, "multi"));
            return new object[] { new { craftIngridientsId = craftId } };
        }

        // The recipe of the item; refused when there is none or the person lacks an ingredient.
        private List<JObject> Verify(Person person, int itemId, int count)
        {
            List<JObject> recipe = _content.craftRecords.OfType<JObject>().Where(r => Long(r, "item_id") == itemId).ToList();
            if (recipe.Count == 0 || count < 1 || recipe.Any(r => CountOf(person, (int)Long(r, "res_id")) < Long(r, "res_count") * count))
            {
                throw new CommandError(LOGIC_ERROR);
            }
            return recipe;
        }

        // Takes the ingredients and starts the craft; one craft at a time.
        private object[] DoCraft(Session session, JObject b)
        {
            Person person = PersonOf(session, b);
            if (person.Craft != null)
            {
                throw new CommandError(LOGIC_ERROR);
            }
            int itemId = (int)Long(b, "craftId");
            int count = (int)Long(b, "count");
            List<JObject> recipe = Verify(person, itemId, count);
            var craft = new Craft { ItemId = itemId, Count = count, CraftTime = (int)Long(recipe[0], "timer"), StartedAt = Now(), ItemDataId = _nextId++ };
            // each ingredient with what the person has left of it
            var changed = new List<JObject>();
            foreach (JObject record in recipe)
            {
                var ingredient = new KeyValuePair<int, int>((int)Long(record, "res_id"), (int)Long(record, "res_count") * count);
                Take(person, ingredient.Key, ingredient.Value, -1);
                craft.Ingredients.Add(ingredient);
                changed.Add(new JObject { ["itemId"] = ingredient.Key, ["count"] = CountOf(person, ingredient.Key), ["personId"] = person.Id });
            }
            person.Craft = craft;
            return new object[] { new { itemDataId = craft.ItemDataId.ToString(), craftTime = craft.CraftTime, itemData = changed.ToArray() } };
        }

        // Skips the rest of the craft time.
        private object[] FinishCraft(Session session, JObject b)
        {
            Craft craft = CraftOf(PersonOf(session, b));
            craft.Finished = true;
            return new object[] { new { itemId = craft.ItemId } };
        }

        // Gives the crafted items once the craft time has passed (or was skipped).
        private object[] EndCraft(Session session, JObject b)
        {
            if (session.Person == null)
            {
                throw new CommandError(ACCOUNT_NOT_FOUND);
            }
            Person person = session.Person;
            Craft craft = CraftOf(person);
            if (!craft.Finished && Now() - craft.StartedAt < craft.CraftTime * craft.Count * 1000L)
            {
                throw new CommandError(LOGIC_ERROR);
            }
            person.Craft = null;
            return new object[] { Give(person, craft.ItemId, craft.Count, 0) };
        }

        // Stops the craft and gives the ingredients back.
        private object[] BreakCraft(Session session, JObject b)
        {
            Person person = PersonOf(session, b);
            Craft craft = CraftOf(person);
            person.Craft = null;
            return craft.Ingredients.Select(i => (object)Give(person, i.Key, i.Value, 0)).ToArray();
        }

        private object[] LastCraft(Session session, JObject b)
        {
            Craft craft = PersonOf(session, b).Craft;
            if (craft == null)
            {
                return new object[] { new { itemId = 0, count = 0, craftTime = 0, curTime = 0 } };
            }
            return new object[] { new { itemId = craft.ItemId, count = craft.Count, craftTime = craft.CraftTime, curTime = (int)(Now() - craft.StartedAt) } };
        }

        private static Craft CraftOf(Person person)
        {
            if (person.Craft == null)
            {
                throw new CommandError(LOGIC_ERROR);
            }
            return person.Craft;
        }
    }
}
