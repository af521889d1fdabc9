/*
 * Turns mails the server delivers into inbox entries or immediate rewards, and claims stored
 * entries on request. ReadInboxHandler passes each mail to HandleMail, which switches on its type:
 * data-center mails are kept in SystemInbox as unclaimed entries, TunaAdd mails grant each listed
 * item at once, and any other type is handed to Message.SendMessage. ClaimMessage looks an entry
 * up by id, tells the server it was read, runs its gift through ProcessMessage and then clears its
 * unclaimed flag. GiftInterpreter carries out the rewards, and HandleTunaAdd chooses how by the
 * gift's key.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Game.Components;
using Game.SaveData;
using Game.Scripts;

using Ixtarex;
using Ixtarex.Aspects;
using Ixtarex.Engine;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Game.Online
{
    [Component("Online/Inbox")]
    public class Inbox : PermanentComponent<SaveData.InboxSaveData>
    {
        [FastAccess]
        public List<SaveData.InboxMessage> SystemInbox { get; private set; }

        /// <summary>
        /// The data a data-center mail carries.
        /// </summary>
        public static class DataCenter
        {
            public class VersionInfo
            {
                public string GiftID;
                public string InboxDataID;
            }
        }

        private void HandleMail(JToken mail, List<SaveData.InboxMessage> inbox)
        {
            switch ((string)mail["type"])
            {
                case CommandType.DataCenter:
                    // The mail's data field is JSON text stored inside a string, so it is parsed a
                    // second time to get the gift and data ids.
                    DataCenter.VersionInfo versionInfo = JsonConvert.DeserializeObject<DataCenter.VersionInfo>((string)mail["data"]);

                    inbox.Add(new SaveData.DataCenterMessage
                    {
                        id = (string)mail["id"],
                        unclaimed = true,
                        msgType = Protocol.INBOX_DATA_CENTER,
                        mail = mail["mail"].Value<string>(),
                        GiftID = versionInfo.GiftID,
                        DataID = versionInfo.InboxDataID
                    });

                    break;
                case CommandType.TunaAdd:
                    // data maps each item key to an amount. For example, an entry with
                    // Currency.GOLD's key and 100 becomes a currency gift of 100 through
                    // HandleTunaAdd, with the mail's text as its param.
                    var addList = JsonConvert.DeserializeObject<Dictionary<string, long>>((string)mail["data"]);
                    foreach (var add in addList)
                    {
                        HandleTunaAdd(add, (string)mail["mail"]);
                    }
                    break;
                default:
                    // Mail types not handled here are passed on whole.
                    Message.SendMessage(mail);
                    break;
            }
        }

        public void ReadInboxHandler(NetworkMessage msg)
        {
            // The list is created on the first mail, so ClaimMessage called before any mail
            // arrives finds nothing and returns.
            SystemInbox = SystemInbox ?? new List<SaveData.InboxMessage>();

                HandleMail(msg.MailData, SystemInbox);
        }


        public void ClaimMessage(string id)
        {
            // Looks the id up in SystemInbox, where the mails read are kept. An unknown id is
            // ignored.
            var msg = SystemInbox?.FirstOrDefault(m => m.id == id);

            if (msg == null)
            {
                return;
            }
            ClaimMessage(msg);
        }

        private void ClaimMessage(SaveData.InboxMessage msg)
        {
            // The server is told first, then the gift is applied locally, and only after that is
            // the entry marked claimed.
            Find.First<MessageDispatcherComponent>().SendMessage(OnlineManager.CreateArea(MessageArea.DataCenter, Protocol.READ_INBOX, new string[] { msg.id }));

            ProcessMessage(msg);

            msg.unclaimed = false;
        }

        private void ProcessMessage(SaveData.InboxMessage msg)
        {
            switch (msg.msgType)
            {
                case Protocol.INBOX_DATA_CENTER:
                    ProcessDataCenterGift((SaveData.DataCenterMessage)msg);
                    break;
                case Protocol.INBOX_TEST_ADD_JSON:
                    // The cast throws InvalidCastException if an entry of this type is not a
                    // TunaInboxMessage.
                    ProcessTunaGift((SaveData.TunaInboxMessage)msg);
                    break;
                default:
                    Ixtarex.Logs.Log.Info("EVENT", string.Format("Message of message type {0} don't revolving any action", msg.msgType));
                    break;
            }
        }

        private void ProcessDataCenterGift(SaveData.DataCenterMessage msg)
        {
            new Scripts.GiftInterpreter(msg.GiftID, msg.type, msg.amount).ExecuteGift(msg.id);
        }

        private void ProcessTunaGift(SaveData.TunaInboxMessage msg)
        {
            const char ADD_SEP = '!';

            string param = msg.param;

            // Example: a param of "SET_EVENT!REVIVE" splits into two adds, each given the gift id
            // as its amount and the whole param. A param without '!' gives one add with an empty
            // param.
            String[] listAdd = param.Split(ADD_SEP);

            // The mail id doubles as the amount; an id that is not a whole number leaves giftId at
            // 0.
            long.TryParse(msg.id, out long giftId);

            if (listAdd.Length == 1)
            {
                HandleTunaAdd(new KeyValuePair<string, long>(msg.param, giftId), "");
            }
            else
            {
                foreach (string add in listAdd)
                {
                    KeyValuePair<string, long> keyVal = new KeyValuePair<string, long>(add, giftId);

                    HandleTunaAdd(keyVal, param);
                }
            }
        }

        private void HandleTunaAdd(KeyValuePair<string, long> gift, string param)
        {
            // AVATAR, SKIN, UNLOCK_AVATAR and any unlisted key do nothing. For the other keys, the
            // value is passed both to the interpreter and to ExecuteGift.
            switch (gift.Key)
            {
                case "AVATAR":
                    {
                        break;
                    }
                case "SKIN":
                    {
                        break;
                    }
                case Currency.GOLD:
                    new Scripts.GiftInterpreter(gift.Key, Scripts.GiftTypes.Currency, gift.Value).ExecuteGift(gift.Value);
                    break; 
                case Currency.TOKENS:
                    new Scripts.GiftInterpreter(gift.Key, Scripts.GiftTypes.Currency, gift.Value).ExecuteGift(gift.Value);
                    break;
                case "SET_EVENT":
                    new Scripts.GiftInterpreter(gift.Key, Scripts.GiftTypes.Event, gift.Value, param).ExecuteGift(gift.Value);
                    break;
                case "REVIVE":
                    new Scripts.GiftInterpreter(gift.Key, Scripts.GiftTypes.Revive, gift.Value, param).ExecuteGift(gift.Value);
                    break;
                case "UNLOCK_AVATAR":
                    break;
            }
        }
    }
}
