    /*
     * Shows a panel for a passage location and moves the hero through it on request. loadLocation
     * keeps the passage, shows the panel through its CanvasGroup, fills the title and description
     * and binds the walk-through button. WalkThru refuses when health or stamina is missing.
     * Otherwise it hides the panel, starts the CombinedLoader and posts to the passage endpoint. A
     * successful reply sets the hero position to the passage's target coordinates; if the reply
     * places the hero in another world, it also switches the world over websockets and loads that
     * world's scenes. Failures hide the loader and show a warning.
     */
    using Proyecto26;
    using UnityEngine;
    using UnityEngine.UI;
    using TMPro;
    using Newtonsoft.Json;
    using System;

    public class PassageCtrl : MonoBehaviour
    {
        private Transform passageDetails;
        /// <summary>
        /// Passage last given to loadLocation. WalkThru is only bound there, so this is set before
        /// any click reaches it.
        /// </summary>
        private Passage foundLocation;

        // Start is called before the first frame update
        void Start()
        {
            GameObject CloseButton = transform.Find("Top Bar/CloseButton").gameObject;
            Button CloseButtonButton = CloseButton.GetComponent<Button>();
            CloseButtonButton.onClick.AddListener(HidePanel);

            this.HidePanel();
        }

        private void HidePanel()
        {
            UIHelper.Hide(gameObject.GetComponent<CanvasGroup>());
        }

        public void loadLocation(Passage foundLocation)
        {
            this.foundLocation = foundLocation;
            
            UIHelper.Show(gameObject.GetComponent<CanvasGroup>());

            GameObject Title = transform.Find("Top Bar/Title").gameObject;
            TextMeshProUGUI TitleText = Title.GetComponent<TextMeshProUGUI>();

            TitleText.text = foundLocation.locationSO.name;


            // set location description
            Transform passageDetails = transform.Find("OpsWrapper/PassageDetails");
            passageDetails.Find("Text").gameObject.GetComponent<TextMeshProUGUI>().text = foundLocation.locationSO.GetDescription();


            GameObject walkThruButton = transform.Find("OpsWrapper/WalkThruButton").gameObject;
            Button walkThruButtonButton = walkThruButton.GetComponent<Button>();
            // Removing first keeps exactly one WalkThru listener, however many times loadLocation
            // runs.
            walkThruButtonButton.onClick.RemoveListener(WalkThru);
            walkThruButtonButton.onClick.AddListener(WalkThru);
        }

        void WalkThru()
        {
            Debug.Log("walking thru " + this.foundLocation.locationSO.name);
            
            if (!HeroStats.Instance.HasHealth() || !HeroStats.Instance.HasStamina())
            {
                UIManager.Instance.ShowWarningBubble("To weak to use the passage.");
                Debug.Log("To weak to use the passage.");

                // Returns before HidePanel, so the panel stays open and no request is sent.
                return;
            }

            this.HidePanel();

            UIManager.Instance.ShowInfoBubble("You are entering the passage...");
            
            // show loader
            this.gameObject.GetComponent<CombinedLoader>().InitiateLoader();

            // we call passage endpoint
            var promise = RestClient.Post(new RequestHelper
            {
                Uri = Globals.apiBasePath + "/map/passage",
                EnableDebug = true
            }).Then(res =>
            {

                Debug.Log(res.Text);

                MapActionResponse mapMove = JsonConvert.DeserializeObject<MapActionResponse>(res.Text);

                if (mapMove.success)
                {
                    // user is successfully moved - move_heroes_for_action() on server
                    bool isInNewWorld = false;

                    // if the user moved to another world
                    if (mapMove.playerData.world != HeroStats.Instance.GetCurrentWorldId())
                    {
                        isInNewWorld = true;
                        // changeWorld receives the current world id, so it has to run before
                        // SetCurrentWorldId below overwrites it with the passage's target world.
                        GameObject.FindWithTag("Player").GetComponent<WebSocketsMapMovement>().changeWorld(HeroStats.Instance.GetCurrentWorldId(), this.foundLocation.locationSO.leadsToWorld);
                        HeroStats.Instance.SetCurrentWorldId(this.foundLocation.locationSO.leadsToWorld);
                    }

                    // we update the character in the frontend
                    // we get the new coords from the passage SO
                    HeroStats.Instance.SetPosition(
                        this.foundLocation.locationSO.leadsToCoordX, 
                        this.foundLocation.locationSO.leadsToCoordY
                    );

                    /**
                     * if user is staying in the same world, character gets attached to
                     * the parent transform and starts walking
                     * if he moves to another world, we load the association of scenes
                     */
                    if (isInNewWorld) {
                        // Only a world change reloads scenes; in the same world, this handler only
                        // updates the stored position.
                        this.gameObject.GetComponent<CombinedLoader>().LoadScenes();
                    }
                } else {
                    Debug.Log("Couldn't use passage. Error: " + mapMove.errorMessage);

                    UIManager.Instance.ShowWarningBubble("Couldn't use passage.\nError: " + mapMove.errorMessage);
                    this.gameObject.GetComponent<CombinedLoader>().HideLoader();
                }
            });
            
            // promise is the chain returned by Then, so this also catches an exception thrown
            // inside the success handler, not only HTTP errors.
            promise.Catch(err => { // 500, 404 and such
                Debug.Log(err.Message);
                UIManager.Instance.ShowWarningBubble("Couldn't use passage.\nError: " + err.Message);
                this.gameObject.GetComponent<CombinedLoader>().HideLoader();
            });
        }
    }
