/*
 * Mirrors the shared-logic ExperienceModule into serialized fields for display: the level, the XP
 * earned within the current level, and that XP as a fraction of the level's span. OnEnable fetches
 * the module, subscribes to XP and level-up events, and refreshes the values at once. OnDisable
 * unsubscribes when the shared logic still exists. Each XP event recomputes the values and raises
 * OnXPUpdate; each level-up raises OnLevelUp.
 */
using ConcreteSharedLogic.Modules;
using ConcreteSharedLogic.src;
using UnityEngine;
using UnityEngine.Events;

namespace Core.Stats
{
    public class SharedLogicXP : MonoBehaviour
    {
            [SerializeField]
            private float _experience;
            [SerializeField]
            private float _inherentXP;
            [SerializeField]
            private int _level;

            public UnityEvent OnXPUpdate;
            public UnityEvent OnLevelUp;

            private ExperienceModule _experienceModule;
            private void OnEnable()
            {
                    _experienceModule = UnitySharedLogic.Instance.SharedLogic.Get<ExperienceModule>();
                    UnitySharedLogic.Instance.SharedLogic.EventManager.SubscribeTo<XPUpdateEvent>(XPUpdateHandler);
                    UnitySharedLogic.Instance.SharedLogic.EventManager.SubscribeTo<LevelUpEvent>(LevelUpHandler);
                    // Called immediately so the fields are current before the first event arrives.
                    ChangeXP();
            }

            private void LevelUpHandler(LevelUpEvent eventData)
            {
                    LevelUp();
            }
            
            private void XPUpdateHandler(XPUpdateEvent eventData)
            {
                    ChangeXP();
            }
          
            private void OnDisable()
            {
                    // Returns early when the shared logic is null, leaving both handlers
                    // subscribed.
                    if (UnitySharedLogic.Instance.SharedLogic == null)
                    {
                            return;
                    }
                    UnitySharedLogic.Instance.SharedLogic.EventManager.UnSubscribeTo<XPUpdateEvent>(XPUpdateHandler);
                    UnitySharedLogic.Instance.SharedLogic.EventManager.UnSubscribeTo<LevelUpEvent>(LevelUpHandler);
            }
            
            public void ChangeXP()
            {
                    _level = _experienceModule.GetLvl();
                    // Example: with XpForLevel(3) = 100, total XP 150 and ExpToNextLvl 200,
                    // _experience is 50 and the span is 100, so _inherentXP is 0.5.
                    _experience = _experienceModule.GetXP() - _experienceModule.XpForLevel(_level);
                    var fromXpToNextLvl = _experienceModule.ExpToNextLvl() - _experienceModule.XpForLevel(_level);
                    _inherentXP = _experience / fromXpToNextLvl;
                    OnXPUpdate.Invoke();
            }

            public void LevelUp()
            {
                    OnLevelUp.Invoke();
            }


            [ContextMenu("Give 1000 exp")]
            public void GetAlotExpDebug()
            {
                    // Debug helper, reachable from the inspector context menu, that adds 1000 XP
                    // through the module.
                    _experienceModule.AddExp(1000);
            }

            public int GetLevel()
            {
                    return _level;
            }
            public float GetInhXP()
            {
                    return _inherentXP;
            }
            public float GetXP()
            {
                    return _experience;
            }

    }
}
