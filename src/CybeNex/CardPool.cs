/*
 * Lays out a row of card objects inside a rectangular pool area, tracks which card is
 * keyboard-selected, and tells the engine where each card should go. ADD_CARD and REMOVE_CARD
 * messages change the list of CardInfo entries and rerun placeCards. placeCards may sort the list,
 * computes each card's target X and Y and restacks the cards, and MoveCards then sends those
 * targets to the cards as MOVE_TO messages. Key presses move the selection through the list,
 * wrapping at both ends, and "fire" reports the selected card to the engine.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Collections;

namespace CybeNex
{
    /// <summary>
    /// Summary description for CardPool.
    /// </summary>
    public class CardPool : screenObject
    {
        #region Fields
        /// <summary>
        /// Pool area read from the pool resource; cards are spread horizontally inside it and
        /// centred vertically.
        /// </summary>
        private Rectangle borderRect;
        /// <summary>
        /// Only the size is used: the width drives the spacing in placeCards, and the height drives
        /// the vertical centring and the lift of the selected card.
        /// </summary>
        private Rectangle cardRect;
        /// <summary>
        /// CardInfo entries in display order; after a sort, list indices no longer match the order
        /// in which cards arrived.
        /// </summary>
        ArrayList cards;

        /// <summary>
        /// Index into cards of the keyboard-selected card, or -1 for none; reset to -1 whenever the
        /// list changes, since a sort can move entries.
        /// </summary>
        private int selected;
        /// <summary>
        /// Selection saved by CLEAR_KEYSELECTED and restored by SET_KEYSELECTED if still in range;
        /// "fire" sets it to -1, so no card is reselected after a fire.
        /// </summary>
        private int lastSelected;
        private CardsComparer cardsComparer;
        /// <summary>
        /// True once the list has been sorted since the last ADD_CARD, REMOVE_CARD or CLEAR, so key
        /// navigation, which calls placeCards again and again, does not re-sort.
        /// </summary>
        private bool NoChanges;
        /// <summary>
        /// Taken from the constructor's sort argument; when false the cards keep their arrival
        /// order.
        /// </summary>
        private bool HasToBeSorted;

        /// <summary>
        /// How far the selected card is lifted: one fifth of the card height.
        /// </summary>
        private int selectedOffset;
        #endregion

        /// <summary>
        /// Target position and ID of one card in the pool; X and Y are filled in by placeCards and
        /// read by MoveCards.
        /// </summary>
        public class CardInfo
        {
            public int X;
            public int Y;
            public string cardID = "";

            public CardInfo()
            {}
        }

        #region screenObject Interface
        /// <summary>
        /// Reads the pool area's position and size from poolResource and the card size from
        /// cardTemplate, both through resourceCollector; lv becomes the object's level.
        /// </summary>
        public CardPool(string id, string gid, ref EngineCore ec,
                string poolResource, string cardTemplate, bool sort, int lv)
            :
            base(id, gid, ref ec)
        {
            level = lv;

            borderRect = new Rectangle();
            borderRect.X = resourceCollector.getX(poolResource);
            borderRect.Y = resourceCollector.getY(poolResource);
            borderRect.Width = resourceCollector.getSize(poolResource).Width;
            borderRect.Height = resourceCollector.getSize(poolResource).Height;

            cardRect = new Rectangle();
            cardRect.X = 0;
            cardRect.Y = 0;
            cardRect.Width = resourceCollector.getSize(cardTemplate).Width;
            cardRect.Height = resourceCollector.getSize(cardTemplate).Height;
            // Integer division: a card 96 pixels tall gives an offset of 19.
            selectedOffset = cardRect.Height / 5;

            cards = new ArrayList();
            selected = -1;
            lastSelected = -1;
            cardsComparer = new CardsComparer();
            NoChanges = false;
            HasToBeSorted = sort;
        }
 
        #endregion

        #region Internals
        /// <summary>
        /// Removes the first entry whose ID matches, after sending that card UNSELECT and
        /// SPECIAL_STATE messages. The loop stops at the first match, so with duplicate IDs only
        /// one entry is removed. An ID not in the pool changes nothing and skips the relayout.
        /// </summary>
        private void deleteCardFromPool(string cardID)
        {
            int card2delete = -1;
            int i = 0;
            ScreenObjArgs so;

            foreach (CardInfo ci in cards)
            {
                if (ci.cardID == cardID)
                {
                    card2delete = i;

                    // unchange it
                    so = new ScreenObjArgs();
                    so.screenEvent = screenObject.objectEvent.Message;
                    so.message = ci.cardID + ":UNSELECT";
                    engineCore.gameControlEvents(so);

                    // change state
                    so = new ScreenObjArgs();
                    so.screenEvent = screenObject.objectEvent.Message;
                    so.message = ci.cardID + ":SPECIAL_STATE";
                    engineCore.gameControlEvents(so);
                    break;
                }
                
                i++;
            }

            if (card2delete != -1)
            {
                cards.RemoveAt(card2delete);
                // The removal shifts every later index down by one, so the old selection would now
                // point at a different card.
                this.selected = -1;
                
                this.placeCards();
            }

        }

        /// <summary>
        /// Computes every card's target position and restacks the cards without moving them;
        /// MoveCards must follow for the cards to travel. An empty pool returns before any event is
        /// sent, which also keeps the divisions by cards.Count away from zero.
        /// </summary>
        private void placeCards()
        {
            if (cards.Count == 0)
            {
                return;
            }

            
            // Sorting runs at most once per change to the list; later calls reuse the sorted
            // order.
            if ((NoChanges == false) && HasToBeSorted)
            {
                NoChanges = true;
                cards.Sort(cardsComparer);
            }

            int y;
            int step;
            int x;
            ScreenObjArgs so;

            // Centres the cards vertically: a 120-high area at Y 10 with 80-high cards gives y =
            // 20 + 10 = 30.
            y = ((this.borderRect.Height - this.cardRect.Height)/2) + this.borderRect.Y;

            // First guess at the horizontal pitch: the area width shared equally among the cards.
            step = borderRect.Width / cards.Count;
            x = this.borderRect.X;

            // True when the cards fit side by side with room to spare; the spare width is then
            // split into equal gaps, one before each card and one after the last. Example: width
            // 200, card width 30 and four cards give step 50; 200 > 125, so free space is 80, the
            // gap is 16, and the cards start at X+16, X+62, X+108 and X+154.
            if ((step * cards.Count) > (this.cardRect.Width * cards.Count + cards.Count + 1))
            {
                int freeSpace = borderRect.Width - this.cardRect.Width * cards.Count;
                int freeStep = freeSpace / (cards.Count + 1);

                x += freeStep;

                step = cardRect.Width + freeStep;
            }
            else
            {
                // The cards do not fit, so they overlap: the pitch shrinks by the card's overhang
                // divided among the cards. Example: width 200, card width 60 and five cards give
                // 40 - 20/5 = 36.
                step = step - (this.cardRect.Width - step) / cards.Count;
            }

            int i = 0;
            so = new ScreenObjArgs();
            // StopDrawing and StartDrawing bracket the restacking. GameForm handles these event
            // codes by queuing redraw rectangles while drawing is off and drawing the whole queue
            // when it is turned back on.
            so.screenEvent = screenObject.objectEvent.StopDrawing;
            engineCore.gameControlEvents(so);

            foreach (CardInfo ci in cards )
            {
                ci.X = x;
                ci.Y = y;
                x += step;

                // Unselected cards are restacked in list order; while the pool has key focus they
                // are also sent UNSELECT.
                if (i != this.selected)
                {
                    so = new ScreenObjArgs();
                    so.screenEvent = screenObject.objectEvent.ZOrder;
                    so.zorder = screenObject.objectLevel.Level0;
                    so.message = ci.cardID;
                    engineCore.processObjectEvent(so);

                    if (keyFocused)
                    {
                        so = new ScreenObjArgs();
                        so.screenEvent = screenObject.objectEvent.Message;
                        so.message = ci.cardID + ":UNSELECT";
                        engineCore.gameControlEvents(so);
                    }

                }

                i++;
            }

            if (selected != -1)
            {
                if (selected < cards.Count)
                {
                    // make selected card card always last
                    so = new ScreenObjArgs();
                    so.screenEvent = screenObject.objectEvent.ZOrder;
                    so.zorder = screenObject.objectLevel.Level0;
                    so.message = ((CardInfo)cards[selected]).cardID;
                    engineCore.processObjectEvent(so);

                    // The lift applies only while the pool has key focus; without focus the
                    // selected card stays in line with the rest.
                    if (keyFocused)
                    {
                        so = new ScreenObjArgs();
                        so.screenEvent = screenObject.objectEvent.Message;
                        so.message = ((CardInfo)cards[selected]).cardID + ":SELECT";
                        engineCore.gameControlEvents(so);
                        ((CardInfo)cards[selected]).Y -= this.selectedOffset;
                    }

                }
            }

            // restore redrawing
            so = new ScreenObjArgs();
            so.screenEvent = screenObject.objectEvent.StartDrawing;
            engineCore.gameControlEvents(so);
        }

        /// <summary>
        /// Appends the card, marks it with SPECIAL_STATE and lays the pool out again. The selection
        /// is cleared because the sort in placeCards can move entries. An ID already in the pool is
        /// added again as a second entry.
        /// </summary>
        private void addCardToPool(string cardID)
        {
            CardInfo newCard = new CardInfo();
            newCard.cardID = cardID;
            cards.Add(newCard);
            this.selected = -1;
            
            ScreenObjArgs soa = new ScreenObjArgs();
            soa.screenEvent = screenObject.objectEvent.Message;
            soa.message = newCard.cardID + ":SPECIAL_STATE";
            engineCore.gameControlEvents(soa);

            this.placeCards();
        }

        /// <summary>
        /// Sends each card a MOVE_TO message with speed 400 and the X and Y last computed by
        /// placeCards, so it reflects the layout only after placeCards has run.
        /// </summary>
        private void MoveCards()
        {
            ScreenObjArgs so;
            foreach (CardInfo ci in cards)
            {
                so = new ScreenObjArgs();
                so.screenEvent = screenObject.objectEvent.Message;
                so.message = ci.cardID + ":MOVE_TO";
                so.Speed = 400;
                so.X = ci.X;
                so.Y = ci.Y;

                engineCore.gameControlEvents(so);
            }
        }

        private void SelectCard()
        {
            int card2Select = this.cards.Count - 1;
        }
        #endregion
        
        #region Interface implementation

        /// <summary>
        /// base.handleEvent runs first, so enable, disable, visibility and movability messages are
        /// applied before the pool's own handling; keys are ignored unless the pool has key focus.
        /// </summary>
        public override void handleEvent(ScreenObjArgs ev)
        {
            base.handleEvent(ev);
            ScreenObjArgs so;
            gameObjectInterface thisObject = this;

            switch (ev.screenEvent)
            {
                case screenObject.objectEvent.KeyDown:
                    if (this.keyFocused)
                    {
                        switch (ev.message)
                        {
                            case "left":
                                // Wraps to the last card. From no selection (-1) it also goes to
                                // the last card, since -2 fails the same test. On an empty pool
                                // the result is -1.
                                this.selected--;
                                if (this.selected <= -1)
                                {
                                    this.selected = this.cards.Count - 1;
                                }

                                this.placeCards();
                                this.MoveCards();

                                so = new ScreenObjArgs();
                                so.screenEvent = screenObject.objectEvent.Message;
                                so.message = "switch_item:PLAY";
                                engineCore.gameControlEvents(so);
                                break;
                            case "right":
                                // Wraps to the first card; from no selection it lands on index 0,
                                // and on an empty pool it stays at 0.
                                this.selected++;
                                if (this.selected >= this.cards.Count)
                                {
                                    this.selected = 0;
                                }

                                this.placeCards();
                                this.MoveCards();

                                so = new ScreenObjArgs();
                                so.screenEvent = screenObject.objectEvent.Message;
                                so.message = "switch_item:PLAY";
                                engineCore.gameControlEvents(so);
                                break;
                            case "down":
                                // "Don't want a card" button emulation
                                this.selected = -1;
                                this.placeCards();
                                this.MoveCards();
                                break;
                            case "fire":
                                // Guarded because selected may be -1, or 0 on an empty pool after
                                // "right".
                                if ((selected >= 0) && (selected < cards.Count))
                                {
                                    this.lastSelected = -1;
                                    so = new ScreenObjArgs();
                                    so.screenEvent = screenObject.objectEvent.Message;
                                    // The drop is only reported here; the card stays in this list
                                    // unless a REMOVE_CARD message later removes it.
                                    so.message = "GAMECONTROL:OBJECTDROPPED:" + ((CardInfo)cards[selected]).cardID + ":" + id;
                                    engineCore.processScreenObjectEvent(ref thisObject, so);
                                }
                                break;
                            case "up":
                                // key was not processed - throw it to the parent (gamepoolcontrol 
                                // will determine what to do with it.
                                so = new ScreenObjArgs();
                                so.screenEvent = screenObject.objectEvent.Message;
                                // The message carries this pool's ID and the key name, which in
                                // this branch is always "up".
                                so.message = "GAMECONTROL:KEY_PUSHED:" + this.id + ":" + ev.message;
                                engineCore.processScreenObjectEvent(ref thisObject, so);
                                break;
                        }
                    }
                    break;
                case screenObject.objectEvent.Message:
                    // Message types are handled only when messageProcessor accepts the text; types
                    // not listed below are ignored.
                    messageProcessor mp = new messageProcessor(ev.message);
                    if (mp.ok)
                    {
                        switch (mp.Type)
                        {
                            case "CLEAR_KEYSELECTED":
                                this.keyFocused = false;

                                // Keeps the selection, so the same card can be selected again when
                                // focus returns.
                                lastSelected = selected;
                                selected = -1;
                                placeCards();
                                MoveCards();
                                break;
                            case "SET_KEYSELECTED":
                                // occur when remove cards from play by DumpCards
                                this.keyFocused = true;

                                so = new ScreenObjArgs();
                                so.screenEvent = screenObject.objectEvent.ObjectKeySelected;
                                engineCore.processScreenObjectEvent(ref thisObject, so);

                                // -1 also passes, which restores no selection; an index past the
                                // end, for example 4 after the pool shrank to three cards, is
                                // dropped.
                                if (lastSelected < this.cards.Count)
                                {
                                    this.selected = lastSelected;
                                }
                                else
                                {
                                    this.selected = -1;
                                }
                                this.placeCards();
                                this.MoveCards();
                                break;
                            case "ADD_CARD":
                                // Forces the next placeCards to sort again.
                                NoChanges = false;
                                
                                this.addCardToPool(mp.getParm(0));
                                // Only the first parameter is used as the card ID. Cards move only
                                // when the message has exactly one parameter; otherwise positions
                                // are computed, but no MOVE_TO is sent until something such as a
                                // MOVE_CARDS message calls MoveCards.
                                if (mp.Count == 1)
                                {
                                    this.MoveCards();
                                }
                                break;
                            case "REMOVE_CARD":
                                NoChanges = false;

                                this.deleteCardFromPool(mp.getParm(0));
                                if (mp.Count == 1)
                                {
                                    this.MoveCards();
                                }

                                break;
                            case "CLEAR":
                                NoChanges = false;

                                // delete all cards
                                this.cards.Clear();
                                // Clearing sends no messages to the cards and does not lay the
                                // pool out again.
                                this.selected = -1;
                                break;
                            case "MOVE_CARDS":
                                MoveCards();
                                break;
                        }
                    }
                    break;
            }
        }
 
        /// <summary>
        /// Returns true if object processes any events.
        /// </summary>
        public override bool HasEvents
        {
            get
            {
                return true;
            }
        }
        #endregion
        #region IComparer implementation
        /// <summary>
        /// Orders card IDs by their first character with ordinary string comparison. When the first
        /// characters match, it orders them by the second character in the sequence 6, 7, 8, 9, 0,
        /// J, Q, K, A, with letters in either case. Both IDs then need at least two characters, and
        /// a second character of x outside that set gives 0.
        /// </summary>
        private class CardsComparer : IComparer
        {
            #region IComparer Members

            int IComparer.Compare(object x, object y)
            {
                string s1 = ((CardInfo)x).cardID;
                string s2 = ((CardInfo)y).cardID;

                if (s1 == s2)
                {
                    return 0;
                }

                // String.CompareTo is culture-sensitive, so the order of first characters follows
                // the current culture's rules.
                if (s1[0].ToString() != s2[0].ToString())
                {
                    return s1.CompareTo(s2);
                }

                string cs1 = s1[1].ToString();
                string cs2 = s2[1].ToString();
                int result = 0;

                // Each case gives 1 when y's second character ranks below x's and -1 when it ranks
                // above; for example "K" against "A" gives -1, and "K" against "Q" gives 1.
                switch (cs1)
                {
                    case "A":
                    case "a":
                        result = 1;
                        break;
                    case "K":
                    case "k":
                        result = (cs2 == "A") || (cs2 == "a") ? -1 : 1;
                        break;
                    case "Q":
                    case "q":
                        result = (cs2 == "A") || (cs2 == "a") || (cs2 == "K") || (cs2 == "k") ? -1 : 1;
                        break;
                    case "J":
                    case "j":
                        result = (cs2 == "A") || (cs2 == "a") || (cs2 == "K") || (cs2 == "k") ||
                            (cs2 == "Q") || (cs2 == "q") ? -1 : 1;
                        break;
                    // "0" ranks above 6 to 9 and below every letter.
                    case "0":
                        result = ((cs2 == "8") || (cs2 == "7") || (cs2 == "6") || (cs2 == "9")) ? 1 : -1;
                        break;
                    case "9":
                        result = ((cs2 == "8") || (cs2 == "7") || (cs2 == "6")) ? 1 : -1;
                        break;
                    case "8":
                        result = ((cs2 == "7") || (cs2 == "6")) ? 1 : -1;
                        break;
                    case "7":
                        result = (cs2 == "6") ? 1 : -1;
                        break;
                    case "6":
                        result = -1;
                        break;
                }
                return result;
            }
            #endregion
        }

        #endregion // end of interface implementations
    }
}
