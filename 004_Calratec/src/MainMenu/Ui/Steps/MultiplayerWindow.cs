/*
 * Main-menu multiplayer step that lets the player join a server, host one, or host over LAN. Each
 * button starts the controller's join process with its own JoinGameState and ordered list of panel
 * states. Join goes through character and server selection before connecting; both host flows go
 * through character selection, world selection and a host-server step, and differ only in the
 * network library. Outside the "CN" region, logo buttons that open server-provider pages are added
 * under a heading. A back button under a separator returns through the controller.
 */
using Calratec.CandideUI;
using Calratec.CandideUI.Components;
using Calratec.CandideUI.Components.Buttons;
using Calratec.CandideUI.Containers;
using Calratec.Toolkit;
using Calratec.MainMenu.Ui.Components;
using static DorleZa.Shared.Content;
using DorleZa.Shared.Graphics;
using Microsoft.Xna.Framework;
using Shared.Text;
using Shared.Steam;
using Calratec.Graphics;
using ObteRa.Server;

namespace Calratec.MainMenu.Ui.Steps;

public class MultiplayerWindow : AbstractStepsWindow
{
    public MultiplayerWindow() : base(true)
    {
        StepsTitle = StringDefinitions.GetString("MainMenu_Multiplayer");

        var topPanel = new CandideVerticalStackPanel { Margin = new CandideThickness(0, 12) };

        var serverProvidersStackPanel = new CandideVerticalStackPanel
        {
            HorizontalAlignment = HorizontalAlignment.Stretch,
            DefaultColumnProportion = Proportion.Fill
        };

        var joinButton = MainMenuWindow.CreateMenuButton(StringDefinitions.GetString("MainMenu_JoinMultiplayer"), null, false, null);
        // Each button resets the controller before starting, so no selection left from an earlier
        // attempt leaks into the new JoinGameState. Each flow starts at its step 1: this window is
        // step 0, where Back returns to.
        joinButton.OnClickAction += () =>
        {
            MainMenuUi.Controller.Reset();
            // Join sets no IpAddress here, uses Port 0 and LiteNetLib; its steps skip world
            // selection and go Multiplayer, SelectingCharacter, SelectServer,
            // IsConnectingToServer.
            MainMenuUi.Controller.StartJoinProcess(
                new JoinGameState()
                {
                    ConnectType = ConnectType.Join,
                    Port = 0,
                    NetworkLib = NetworkLib.LiteNetLib
                },
                [MainMenuPanelState.Multiplayer, MainMenuPanelState.SelectingCharacter, MainMenuPanelState.SelectServer, MainMenuPanelState.IsConnectingToServer], 1);
        };

        var hostButton = MainMenuWindow.CreateMenuButton(StringDefinitions.GetString("MainMenu_HostMultiplayer"), null, false, null);
        hostButton.OnClickAction += () =>
        {
            MainMenuUi.Controller.Reset();
            MainMenuUi.Controller.StartJoinProcess(
                new JoinGameState()
                {
                    ConnectType = ConnectType.Host,
                    IpAddress = "127.0.0.1",
                    Port = 8050,
                    NetworkLib = SteamManager.Initialized
                        ? NetworkLib.RiptideSteam
                        : NetworkLib.LiteNetLib
                },
                [
                    MainMenuPanelState.Multiplayer,
                    MainMenuPanelState.SelectingCharacter,
                    MainMenuPanelState.SelectingWorld,
                    MainMenuPanelState.HostServer,
                    MainMenuPanelState.IsConnectingToServer
                ], 1);
        };

        var hostLanButton = MainMenuWindow.CreateMenuButton(StringDefinitions.GetString("MainMenu_HostLan"), null, false, null);
        hostLanButton.OnClickAction += () =>
        {
            MainMenuUi.Controller.Reset();
            // Same address, port and step list as the host button above, but always LiteNetLib
            // whatever the Steam state.
            MainMenuUi.Controller.StartJoinProcess(
                new JoinGameState()
                {
                    ConnectType = ConnectType.Host,
                    IpAddress = "127.0.0.1",
                    Port = 8050,
                    NetworkLib = NetworkLib.LiteNetLib
                },
                [
                    MainMenuPanelState.Multiplayer,
                    MainMenuPanelState.SelectingCharacter,
                    MainMenuPanelState.SelectingWorld,
                    MainMenuPanelState.HostServer,
                    MainMenuPanelState.IsConnectingToServer
                ], 1);
        };

        topPanel.AddChild(joinButton);
        topPanel.AddChild(new CandideHorizontalSeparator
        {
            HorizontalAlignment = HorizontalAlignment.Stretch,
            Padding = new CandideThickness(6, 12), 
            DecorationType = HorizontalDecorationType.None,
            Thickness = 2f
        });
        topPanel.AddChild(hostButton);
        topPanel.AddChild(hostLanButton);
        

        // The check reads the current system region's two-letter ISO code; for "CN" neither the
        // heading nor the provider buttons are added, and serverProvidersStackPanel never joins
        // the layout.
        if (System.Globalization.RegionInfo.CurrentRegion.TwoLetterISORegionName != "CN")
        {
            // The Vector2 scale applies the same factor to both axes of each logo: 0.23 for the
            // first, 0.1 for the second.
            CreateServerProviderBtn(serverProvidersStackPanel, "SHOCKBYTE",
                DorleZa.Shared.Content.SpriteSheet("media/pictures/shockbyte-logo"),
                "https://shockbyte.com/partner/romestead", new Vector2(0.23f));
            CreateServerProviderBtn(serverProvidersStackPanel, "xREALM",
                DorleZa.Shared.Content.SpriteSheet("media/pictures/xrealm"),
                "https://xrealm.com/en/gameserver/romestead-server-hosting", new Vector2(0.1f));
            topPanel.AddChild(new TranslationCenteredTextLayout
            {
                StringId = "MainMenu_ExternalServerProviders",
                HorizontalAlignment = HorizontalAlignment.Stretch,
                TextAlign = FontStashSharp.RichText.TextHorizontalAlignment.Center,
                Margin = new CandideThickness(0, 12, 0, 6)
            });
            topPanel.AddChild(serverProvidersStackPanel);
        }

        MainPanel.AddChild(topPanel);
        
        // Back calls the controller's Back directly, with no cleanup of its own.
        var backButton = new CandideIconLabelButton("arrow:left", IconFlag.Default, 50)
        {
            StringId = "Ui_Back",
            OnClickAction = MainMenuUi.Controller.Back
        };
        MainPanel.AddChild(new CandideHorizontalSeparator
        {
            HorizontalAlignment = HorizontalAlignment.Stretch,
            Thickness = 1f,
            Margin = new CandideThickness(0, 2, 0, 12),
            DecorationType = HorizontalDecorationType.Large
        });
        MainPanel.AddChild(backButton);
    }

    /// <summary>
    /// Adds one provider entry to the given stack: a DarkRed tooltip button 22 high, stretched
    /// across the panel, whose tooltip shows the provider name growing to the right and whose click
    /// opens url through UrlHelper. The logo is frame 0 of the sprite sheet, drawn smoothed, scaled
    /// by scale and centred in the button.
    /// </summary>
    private static void CreateServerProviderBtn(CandideVerticalStackPanel stackPanel, string name,
        DorleZa.Shared.Graphics.SpriteSheet image, string url, Vector2 scale)
    {
        var providerBtn = new TooltipButtonBase
        {
            Padding = new CandideThickness(4, 4, 5, 5),
            GetTooltipContent = () => [new CandideTextLabel { Text = name }],
            Margin = new CandideThickness(20, 2),
            GetPreferredTooltipGrowthDirection = () => Calratec.CandideUI.Tooltip.CandideTooltipGrowthDirection.Right,
            TooltipHasBeenUpdated = true,
            HorizontalAlignment = HorizontalAlignment.Stretch,
            ButtonStyle = CandideButtonStyle.DarkRed,
            Height = 22,
            OnClickAction = () =>
            {
                UrlHelper.OpenUrl(url, false);
            }
        };
        providerBtn.SetChild(new CandideImage
        {
            Frame = 0,
            SpriteSheet = image,
            DrawSmooth = true,
            Scale = scale,
            HorizontalAlignment = HorizontalAlignment.Center,
            VerticalAlignment = VerticalAlignment.Center,
        });
        stackPanel.AddChild(providerBtn);
    }
}
