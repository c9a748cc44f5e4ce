using UnityEngine;

// Every scene the code loads, MainMenu first (build index 0).
public static class Scenes
{
    public static void Register()
    {
        Engine.RegisterScene("MainMenu", MainMenuScene.Build);
        GameScenes.Register();
        MultiplayerScene.Register();
    }
}
