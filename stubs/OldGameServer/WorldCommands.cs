// Stand-in for the older version's game server: a person's stats, the objects placed in the world, the person's item data.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace OldGameServer
{
    internal sealed partial class CommandHandler
    {
        private readonly List<Placed> _placed = new List<Placed>();

        // The command's own fields, less the person's token and device.
        private static JObject Fields(JObject b)
        {
            var fields = (JObject)b.DeepClone();
            fields.Remove("personToken");
            fields.Remove("personDeviceId");
            return fields;
        }

        #region Stats
        private object[] ChangeStats(Session session, JObject b)
        {
            Person person = PersonOf(session, b);
            person.Stats = Fields(b);
            person.Stats["saveTime"] = Now();
            person.Stats["personId"] = person.Id;
            return new object[] { new { personId = person.Id } };
        }

        private object[] GetStats(Session session, JObject b)
        {
            Person person = PersonOf(session, b);
            return person.Stats == null ? new object[0] : new object[] { person.Stats };
        }
        #endregion

        #region Locations
        // A new object when objectId is 0; otherwise the object of that id is moved.
        private object[] ChangeLocation(Session session, JObject b)
        {
            Person person = PersonOf(session, b);
            Placed placed = _placed.Find(l => Long(b, "objectId") != 0 && Long(l.Info, "objectId") == Long(b, "objectId"));
            return new object[] { new { objectId = Long(Place(person, placed, b), "objectId") } };
        }

        // The person's own place: one object of type 0 per person.
        private object[] ChangePersonLocation(Session session, JObject b)
        {
            Person person = PersonOf(session, b);
            Placed placed = _placed.Find(l => l.PersonId == person.Id && Long(l.Info, "objectType") == 0);
            return new object[] { new { locationId = Long(Place(person, placed, b), "locationId") } };
        }

        private JObject Place(Person person, Placed placed, JObject b)
        {
            if (placed == null)
            {
                placed = new Placed { PersonId = person.Id, Info = new JObject { ["objectId"] = _nextId++, ["locationId"] = _nextId++, ["hp"] = 100 } };
                _placed.Add(placed);
            }
            JObject fields = Fields(b);
            fields.Remove("objectId");
            placed.Info.Merge(fields);
            placed.SavedAt = Now();
            placed.Info["saveTime"] = DateTimeOffset.FromUnixTimeMilliseconds(placed.SavedAt).UtcDateTime.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            return placed.Info;
        }

        private object[] GetLocationList(Session session, JObject b)
        {
            PersonOf(session, b);
            return _placed.Select(l => (object)l.Info).ToArray();
        }

        private object[] DeleteLocation(Session session, JObject b)
        {
            PersonOf(session, b);
            Placed placed = PlacedOf(Long(b, "objectId"));
            _placed.Remove(placed);
            return new object[] { new { objectId = Long(placed.Info, "objectId") } };
        }

        private object[] ChangeHp(Session session, JObject b)
        {
            PersonOf(session, b);
            Placed placed = PlacedOf(Long(b, "objectId"));
            placed.Info["hp"] = Float(b, "hp");
            return new object[] { new { objectId = Long(placed.Info, "objectId") } };
        }

        // A hit takes one point from the object; an object out of points is gone.
        private object[] DoHit(Session session, JObject b)
        {
            PersonOf(session, b);
            Placed placed = PlacedOf(Long(b, "objectId"));
            placed.Info["hp"] = Float(placed.Info, "hp") - 1;
            if (Float(placed.Info, "hp") <= 0)
            {
                _placed.Remove(placed);
            }
            return new object[0];
        }

        private object[] GetLocationByUserId(Session session, JObject b)
        {
            return PlacesOf(Long(b, "userId"), 0);
        }

        private object[] GetLocationByUserIdAndTime(Session session, JObject b)
        {
            DateTime from;
            long fromTime = DateTime.TryParse(Str(b, "fromTime"), CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out from)
                ? new DateTimeOffset(from, TimeSpan.Zero).ToUnixTimeMilliseconds() : 0;
            return PlacesOf(Long(b, "userId"), fromTime);
        }

        // As LocationObject: the person's id as userId; animationId there is a number.
        private object[] PlacesOf(long personId, long fromTime)
        {
            return _placed.Where(l => l.PersonId == personId && l.SavedAt >= fromTime).Select(l =>
            {
                var info = (JObject)l.Info.DeepClone();
                info["userId"] = personId;
                float animation;
                info["animationId"] = float.TryParse(Str(l.Info, "animationId"), NumberStyles.Float, CultureInfo.InvariantCulture, out animation) ? animation : 0;
                return (object)info;
            }).ToArray();
        }

        private Placed PlacedOf(long objectId)
        {
            Placed placed = _placed.Find(l => Long(l.Info, "objectId") == objectId);
            if (placed == null)
            {
                throw new CommandError(LOGIC_ERROR);
            }
            return placed;
        }
        #endregion

        #region Item data
        private object[] ChangeItemData(Session session, JObject b)
        {
            Person person = PersonOf(session, b);
            return new object[] { new { itemDataId = Store(person, Fields(b)) } };
        }

        private object[] ChangeItemsData(Session session, JObject b)
        {
            Person person = PersonOf(session, b);
            JArray items = b["itemDataList"] as JArray ?? new JArray();
            return items.OfType<JObject>().Select(i => (object)new { itemDataId = Store(person, (JObject)i.DeepClone()) }).ToArray();
        }

        // Keeps the item as sent (a new id when itemDataId is 0); a count of 0 removes it.
        private long Store(Person person, JObject item)
        {
            long id = Long(item, "itemDataId") != 0 ? Long(item, "itemDataId") : _nextId++;
            item["itemDataId"] = id;
            item["personId"] = person.Id;
            if (Long(item, "count") > 0)
            {
                person.Items[id] = item;
            }
            else
            {
                person.Items.Remove(id);
            }
            return id;
        }

        private object[] GetItemData(Session session, JObject b)
        {
            Person person = PersonOf(session, b);
            JObject item;
            if (!person.Items.TryGetValue(Long(b, "itemDataId"), out item))
            {
                throw new CommandError(LOGIC_ERROR);
            }
            return new object[] { item };
        }

        private object[] DeleteItemData(Session session, JObject b)
        {
            Person person = PersonOf(session, b);
            long id = Long(b, "itemDataId");
            if (!person.Items.Remove(id))
            {
                throw new CommandError(LOGIC_ERROR);
            }
            return new object[] { new { objectId = id } };
        }

        // Moves count of an item from one place (inventory, chest ...) to another.
        private object[] MoveItemData(Session session, JObject b)
        {
            Person person = PersonOf(session, b);
            int itemId = (int)Long(b, "itemId");
            int count = (int)Long(b, "count");
            if (Take(person, itemId, count, (int)Long(b, "fromPlaceId")) == null)
            {
                throw new CommandError(LOGIC_ERROR);
            }
            Give(person, itemId, count, (int)Long(b, "toPlaceId"))["chestExtId"] = Long(b, "chestExtId");
            return person.Items.Values.Where(i => Long(i, "itemId") == itemId).ToArray<object>();
        }

        private static long CountOf(Person person, int itemId)
        {
            return person.Items.Values.Where(i => Long(i, "itemId") == itemId).Sum(i => Long(i, "count"));
        }

        // Takes count of the item (from one place, or from any when place is -1); the changed items, or null when there are not enough.
        private static List<JObject> Take(Person person, int itemId, int count, int place)
        {
            List<JObject> stacks = person.Items.Values.Where(i => Long(i, "itemId") == itemId && (place < 0 || Long(i, "placeId") == place)).ToList();
            if (stacks.Sum(i => Long(i, "count")) < count)
            {
                return null;
            }
            foreach (JObject stack in stacks)
            {
                long taken = Math.Min(count, Long(stack, "count"));
                stack["count"] = Long(stack, "count") - taken;
                count -= (int)taken;
                if (Long(stack, "count") == 0)
                {
                    person.Items.Remove(Long(stack, "itemDataId"));
                }
            }
            return stacks;
        }

        private JObject Give(Person person, int itemId, int count, int place)
        {
            JObject stack = person.Items.Values.FirstOrDefault(i => Long(i, "itemId") == itemId && Long(i, "placeId") == place);
            if (stack == null)
            {
                stack = new JObject { ["itemDataId"] = _nextId++, ["count"] = 0, ["itemId"] = itemId, ["placeId"] = place, ["personId"] = person.Id };
                person.Items[Long(stack, "itemDataId")] = stack;
            }
            stack["count"] = Long(stack, "count") + count;
            return stack;
        }
        #endregion
    }
}
