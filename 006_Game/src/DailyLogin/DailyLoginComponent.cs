/*
 * Grants the daily login reward each time the main menu is entered. HandleDailyLogin asks the
 * server first; with no answer it falls back to the daily login table and save, and with an error
 * answer it stops. Both reward paths store the day's reward, or null, in m_rewardData, which every
 * later step reads. HandleDailyRewardMessage rebuilds the gifts from their reward names, and
 * ClaimReward raises OnRewardAcquired, grants the gifts, opens the currency popup and adds
 * currencies and resources to the inventory. PushDailyReward must fill m_rewardData before that
 * claim runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Game.Components;
using Game.DataTables;
using Game.Online;
using Game.Rewards;
using Game.Scripts.Events;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Newtonsoft.Json.Linq;
using EventManager = Game.Scripts.Events.EventManager;

namespace Game.DailyLogin
{
    [Component("DailyLoginComponent", false)]
    public class DailyLoginComponent : Component, IFastAccess
    {
        public DailyRewardData RewardData { get { return m_rewardData; } private set { m_rewardData = value; } }
    
        public event EventHandler OnRewardAcquired;

        private DailyRewardData m_rewardData;
        /// <summary>
        /// Kept so that OnStop unsubscribes from the same EventManager instance that OnStart
        /// subscribed to.
        /// </summary>
        private EventManager eventManager;
    
        public override void OnStart()
        {
            eventManager = EventManager.Instance;
            eventManager.OnEnterMainMenu += EnteredMainMenu;
            // The server's daily_reward messages (its pushes and its answers) carry the day's reward.
            Find.First<MessageDispatcherComponent>()?.RegisterHandler("daily_reward", message => PushDailyReward(message.GetCustomBody<JObject>()));
        }

        public override void OnStop()
        {
            eventManager.OnEnterMainMenu -= EnteredMainMenu;
        }
        
        private void EnteredMainMenu(EnterMainMenuEventArgs args)
        {
            CheckDailyReward();
        }
        
        private void CheckDailyReward()
        {
            HandleDailyLogin();
        }
        
        /// <summary>
        /// Asks the game server for the day's reward: its answer carries the reward, which is pushed
        /// and claimed; an error answer gives nothing, and with no answer (offline) the daily login
        /// table gives it.
        /// </summary>
        public async void HandleDailyLogin()
        {
            // When there is no EasyOnlineComponent, this counts as no answer and takes the offline
            // path.
            NetworkMessage answer = EasyOnlineComponent.Instance == null ? null : await EasyOnlineComponent.Instance.Send(new NetworkMessage("daily_reward"));
            if (answer == null)
            {
                OfflineCheckDailyReward();
                return;
            }
            if (answer.GetMessageType() == NetworkMessage.MessageType.ERROR)
                return;

            // The push comes first because HandleDailyRewardMessage takes the reward from
            // m_rewardData, not from the answer.
            PushDailyReward(answer.GetCustomBody<JObject>());
            HandleDailyRewardMessage(answer);
        }
    
        /// <summary>
        /// Offline the day's gifts are the daily login table's row of the week and day the save has
        /// reached, given once a day, after which the save moves on to the next day; on another
        /// claim the same day only the listeners are told.
        /// </summary>
        public void OfflineCheckDailyReward()
        {
            var save = GetComponent<DailyLoginSave>()?.SaveData;
            var weeks = Find.First<DailyLoginDataTable>()?.DailyRewardsWeek;
            // Cleared first, so a day with nothing to give claims nothing rather than the previous
            // reward.
            m_rewardData = null;
            // Needs a save, a last claim on an earlier local date, and a table entry at save.Week
            // and save.Day. ElementAtOrDefault gives null for an index out of range, so any miss
            // leaves no reward.
            if (save != null && save.LastClaimedDate.Date < DateTimeOffset.Now.Date && weeks?.ElementAtOrDefault(save.Week)?.ElementAtOrDefault(save.Day) is DailyRewardsWeek day)
            {
                m_rewardData = new DailyRewardData { Week = save.Week, Day = save.Day, Gifts = day.RewardPoolData?.Select(gift => new QuantifiedReward(gift, gift.Amount) { Name = gift.Id }).ToList() };
                save.LastClaimedDate = DateTimeOffset.Now;
                // With 4 weeks of 7 days each, Week 1 Day 6 becomes Week 2 Day 0. Week 3 Day 6
                // wraps to Week 0 Day 0, because the week only advances once the new Day is 0.
                save.Day = (save.Day + 1) % weeks[save.Week].Count;
                save.Week = save.Day == 0 ? (save.Week + 1) % weeks.Count : save.Week;
            }
            HandleDailyRewardMessage(new DailyRewardMessage());
        }
        
        public void PushDailyReward(JToken dailyRewardData)
        {
            var rewardData = new DailyRewardData();
            // The int casts throw when a key is missing or its value is not a number.
            rewardData.Week = (int)dailyRewardData["week"];
            rewardData.Day = (int)dailyRewardData["day"];
            rewardData.WeekType = (int)dailyRewardData["week_type"];
            
            rewardData.Gifts = QuantifiedReward.FromToken(dailyRewardData["gifts"], Convert.ToInt32);
            rewardData.CurrentWeekRewards = new List<RewardImageData>();
            
            // The text of meta_file.current is parsed again, so it may be a JSON array or a string
            // holding one. Each element's text becomes one RewardImageData.
            foreach (JToken file in JArray.Parse(dailyRewardData["meta_file"]["current"].ToString()))
            {
                var img = new RewardImageData(file.ToString());
                rewardData.CurrentWeekRewards.Add(img);
            }
            
            rewardData.NextWeekRewards = new List<RewardImageData>();
            
            foreach (JToken file in JArray.Parse(dailyRewardData["meta_file"]["next"].ToString()))
            {
                var img = new RewardImageData(file.ToString());
                rewardData.NextWeekRewards.Add(img);
            }

            // Stored only after every field is parsed, so a message that throws part way leaves
            // the previous reward in place.
            m_rewardData = rewardData;
        }
        
        public void HandleDailyRewardMessage(NetworkMessage msg)
        {
            // The message argument is not read. The reward always comes from the stored
            // m_rewardData; with none pushed yet, only the claim's listeners are told.
            var gifts = new List<QuantifiedReward>();
            if (m_rewardData?.Gifts != null)
            {
                foreach (var gift in m_rewardData.Gifts)
                {
                    Reward reward = Reward.FromRewardName(gift.Name);
                    gifts.Add(new QuantifiedReward(reward, gift.Amount));
                }
            }

            if (m_rewardData != null)
                m_rewardData.Gifts = gifts;
            
            // When nothing was pushed this passes null, and ClaimReward then only raises
            // OnRewardAcquired.
            AcquireReward(m_rewardData);
        }
        
        private void AcquireReward(DailyRewardData rewardData)
        {
            RewardData = rewardData;
            
            ClaimReward();
        }
        
        public void ClaimReward()
        {
            // Raised before the null check, so listeners hear of every claim, even one with no
            // gifts.
            OnRewardAcquired?.Invoke(this, EventArgs.Empty);

            if (m_rewardData?.Gifts == null)
                return;
            
            var rewardSource = GetComponent<RewardSource>();

            // The result's ComponentRewards is keyed by component type. Only its Economy entry is
            // turned into currencies for the popup.
            RewardData rewardsClaimed = rewardSource.GetReward(m_rewardData.Gifts, new IncreaseRecognition());
            
            // If no Economy rewards are present, the popup opens with an empty currency
            // dictionary.
            var rewardCurrencies = rewardsClaimed.ComponentRewards.ContainsKey(typeof(Economy)) 
                ? GetComponent<Economy>().ToCurrenciesList(rewardsClaimed.ComponentRewards[typeof(Economy)]) 
                : new Dictionary<CurrencyType, Pint>();

            Popup_CurrencyGain.Open(rewardCurrencies);

            SaveRewardsToInventory(m_rewardData.Gifts);
        }
        
        /// <summary>
        /// Adds each currency gift to Economy and each resource gift to the collectable resources.
        /// Gifts of other types are skipped, and so are gifts whose TargetPath Disclose.TryGetProp
        /// cannot map to the enum. income_step is passed on to Economy.Add and is 0 from
        /// ClaimReward.
        /// </summary>
        private void SaveRewardsToInventory(List<QuantifiedReward> quantifiedRewards, int income_step = 0)
        {
            foreach (var reward in quantifiedRewards)
            {
                switch (reward.Type)
                {
                    case RewardTypes.Currency:
                        if (Disclose.TryGetProp(reward.TargetPath, out CurrencyType balanceType))
                            GetComponentDisc<Economy>().Add(balanceType, reward.Amount, income_step);

                        break;
                    case RewardTypes.Resource:
                        if (Disclose.TryGetProp(reward.TargetPath, out ResourceType resourceType))
                            GetComponentDisc<RewardCollectionComponent>().CollectableResources.Add(resourceType, reward.Amount);
                
                        break;
                }
            }
        }
    }
}
