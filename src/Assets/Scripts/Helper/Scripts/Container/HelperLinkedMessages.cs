/*
 * Static table that maps a message type to the list of message types linked to it. The static
 * constructor builds it once with three entries, each linking a workbench-placed message to one
 * inventory-open message. GetLinkedMessages looks a type up in this table.
 */
using System.Collections.Generic;

namespace HelperSystem.Containers
{
	public static class HelperLinkedMessages
	{

		internal class LinkedMessage
		{
			public HelperMessageType MessageType;
			public List<HelperMessageType> LinkedMessages;
		}

		private static List<LinkedMessage> _messages;

		static HelperLinkedMessages()
		{
			List<LinkedMessage> messages = new List<LinkedMessage>();

			messages.Add( new LinkedMessage()
			{
				MessageType = HelperMessageType.WorkbenchEatPlaced,
				LinkedMessages = new List<HelperMessageType>() { HelperMessageType.InventoryOpenEat }
			});

			messages.Add( new LinkedMessage()
			{
				MessageType = HelperMessageType.WorkbenchSmithyPlaced,
				LinkedMessages = new List<HelperMessageType>() { HelperMessageType.InventoryOpenWeapons }
			});

			messages.Add( new LinkedMessage()
			{
				MessageType = HelperMessageType.WorkbenchWoodPlaced,
				LinkedMessages = new List<HelperMessageType>() { HelperMessageType.InventoryOpenConstructions }
			});
			
			_messages = messages;
		}


		public static List<HelperMessageType> GetLinkedMessages(HelperMessageType message)
		{
			for (int i = 0; i != _messages.Count; i++)
			{
				if (_messages[i].MessageType == message)
				{
					// Returns the stored list itself, so changes made by a caller alter the table.
					// The first matching entry wins, and a type with no entry gives null.
					return _messages[i].LinkedMessages;
				}
			}

			return null;
		}
	}
}
