/*
 * Shows short floating text prompts for praise and reshuffle events. Init must be called once to
 * subscribe to the level's score and reshuffle events. ShowMessage picks one variant from a
 * ';'-separated string and queues a fade into one shared DOTween Sequence, so prompts play one
 * after another. InstantiatePanel loads the prompt panel on first use and keeps a pool of Text
 * objects cloned from its "Template" child. LeanTween hides each pooled object again after a
 * delay.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using SelbeRix.UI;

namespace SelbeRix.Match3.Display {
    public class PromptMessage {
        private List<GameObject> textPool;
        Dictionary<Position, int> dictBonusCount = new Dictionary<Position, int>();
        GameObject promptMessagePanel;
        /// <summary>
        /// Shared queue for all prompt fades, rebuilt once it is no longer active.
        /// </summary>
        Sequence seq;

        public void Init() {
            SingletonDestroyOnLoad<LevelController>.Inst.Level.Score.OnPrasie += OnPrasie;
            SingletonDestroyOnLoad<LevelLogicDelegate>.Inst.OnReshuffle += OnReshuffle;
        }

        void OnPrasie(Score score, string prasieWord) {
            ShowMessage(prasieWord);
        }
        
        void OnReshuffle(ReshuffleState state, Cell[] cells, int[,] map) {
            ShowMessage("No Move!");
            // Both prompts are queued back to back in the same sequence.
            ShowMessage("Reshuffle!");
        }

        string RandOneMessage(params string[] msgs) {
            var i = SingletonDestroyOnLoad<LevelController>.Inst.Random.NextInt((uint)msgs.Length);
            return msgs[i];
        }

        Tween ShowMessage(string msg) {
            var msgs = msg.Split(';');
            if(msgs.Length > 1) {
                msg = RandOneMessage(msgs);
            }
            var dueTime = 1f;
            // Messages of 15 or more characters get 1.5 s instead of 1 s.
            if (msg.Length >= 15) {
                dueTime += 0.5f;
            }
            if(seq == null || !seq.active) {
                seq = DOTween.Sequence();
            }
            // The text stays visible for everything already queued, plus its own fade, plus one
            // second. Example: queue length 2 s and dueTime 1 s hide it after 4 s.
            var text = InstantiatePanel(msg, seq.Duration() + dueTime + 1);
            
            text.color = Color.white;
            // As a FROM tween, the text starts fully transparent and fades up to the white set
            // just above.
            var tw = text.DOFade(0, dueTime).SetEase(Match3Config.score.praiseAnimCure).SetFrom(false);
            // Inserting at 90% of the current length overlaps the tail of the previous prompt.
            // Example: length 2 s starts this fade at 1.8 s; an empty sequence starts it at 0.
            seq.Insert(seq.Duration() * 0.9f, tw);
            return tw;
        }
        

        Text InstantiatePanel(string msg, float during = 1f) {
            // A null pool also marks that the panel has not been loaded yet, so the panel is
            // created under "Canvas0" only on the first call.
            if (textPool == null) {
                textPool = new List<GameObject>(5);
                var go = Resources.Load<GameObject>("panel/PromptMessage");
                var parent = GameObject.Find("Canvas0");
                promptMessagePanel = GameObject.Instantiate(go, parent.transform);
            }
            GameObject gameObject = null;
            // Reuse the first inactive pooled text; only when all are active is another copy of
            // the template cloned beside it.
            foreach(var g in textPool) {
                if(!g.activeSelf) {
                    gameObject = g;
                    break;
                }
            }
            if(gameObject == null) {
                var template = promptMessagePanel.transform.Find("Template").gameObject;
                gameObject = GameObject.Instantiate(template, template.transform.parent);
                textPool.Add(gameObject);
            }
            gameObject.SetActive(true);
            var text = gameObject.GetComponent<Text>();
            text.text = msg;
            // The GameObject is passed through the completion parameter array and deactivated when
            // the delay ends, which returns it to the pool.
            LeanTween.delayedCall(during, (object o) => {
                var items = o as object[];
                (items[0] as GameObject).SetActive(false);
            }).setOnCompleteParam(new object[] { gameObject });
            return text;
        }
    }


}
