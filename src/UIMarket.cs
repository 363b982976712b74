    /*
     * Holds the market's UI references behind a static instance set in Awake, which other scripts
     * read from their own Start or later. A click on the exit button closes the market by spawning
     * the last triggered event object.
     */
    using UnityEngine;
    
	public class UIMarket : MonoBehaviour {
        
        public static UIMarket UIMarketScript;
        
        public GameObject exitUI;
        public GameObject shopUI;
        public UIPanel PanelUIShop;
        
        public GameObject exitButton;
        
        public UIGrid inventoryUIGrid;
        public UIGrid shopUIGrid;
        
        public UIScrollView inventoryUIview;
        public UIScrollView shopUIview;
        
        public UILabel inventoryCost;
        public UILabel shopCost;
        public UILabel totalMoney;
        
        public VCButtonNgui ShopBuyBtn;
        public VCButtonNgui ShopSellBtn;
        
        void Awake () { 
            UIMarketScript = this;
        }
        
        // Use this for initialization
        void Start () {
            UIEventListener.Get(exitButton).onClick += exitPressed;
        }
        
        void exitPressed(GameObject go) {
            Instantiate(EventTrigger.lastTriggeredEvent);
            // The handler unsubscribes itself, so further clicks do nothing.
            UIEventListener.Get(exitButton).onClick -= exitPressed;
        }
	}
