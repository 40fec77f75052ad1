/*
 * Ends a run: plays the lose sound, stops spawning and gameplay, and builds a highscore entry from
 * both players' ship and turret choices and the current score. After StateChangeDelay seconds it
 * switches to the game over state. That state's callback fills the game over screen with per-ship
 * totals and per-obstacle kill counts, and spawned objects are then reclaimed.
 */
using UnityEngine;

public class LoseSequence : MonoBehaviour
{
    public AudioSource LoseAudio;

    public float StateChangeDelay = 5f;
    public bool UseUnscaledTime = true;

    [ContextMenu("Initiate")]
    public void Initiate()
    {
        LoseAudio.Play();

        Singleton<GameManager>.S.Spawner.IsActive = false;
        Singleton<GameManager>.S.GameplayEnabled = false;

        // Each selection row is a player; index 0 holds the ship choice and index 1 the turret
        // choice.
        HighscoreManager.HighscoreData highscoreEntry = new HighscoreManager.HighscoreData
        {
            ShipAIndex = Singleton<OptionSettingsManager>.S.Data.selection[0][0],
            ShipBIndex = Singleton<OptionSettingsManager>.S.Data.selection[1][0],
            TurretAIndex = Singleton<OptionSettingsManager>.S.Data.selection[0][1],
            TurretBIndex = Singleton<OptionSettingsManager>.S.Data.selection[1][1],
            Score = Singleton<GameManager>.S.Score,
            Owner = "???",
        };

        Dispatcher.DelayedAction(() =>
        {
            Singleton<StateManager>.S.SetGameOverState(() => {
                ShipController shipA = Singleton<GameManager>.S.GetShip(0);
                ShipController shipB = Singleton<GameManager>.S.GetShip(1);

                Singleton<UIGameOverController>.S.Init(highscoreEntry, Singleton<GameManager>.S.Score, new GameOverEntry[] {
                    new GameOverEntry("Score", shipA.Score, shipB.Score),
                    new GameOverEntry("Max killstreak", shipA.MaxKillStreak, shipB.MaxKillStreak),
                    new GameOverEntry("Times hit", shipA.TimesHit, shipB.TimesHit),
                });

                System.Collections.Generic.List<GameOverEntry> objects = new System.Collections.Generic.List<GameOverEntry>();

                foreach (Obstacle obstacle in Singleton<GameManager>.S.Spawner.SpawnList)
                {
                    // Kills are keyed by the instance ID of each entry in the spawner's list, so
                    // this lookup only matches counters keyed the same way.
                    int key = obstacle.GetInstanceID();

                    bool hasA = shipA.TypeKillCounter.TryGetValue(key, out int killsA);
                    bool hasB = shipB.TypeKillCounter.TryGetValue(key, out int killsB);

                    // Obstacles that neither ship killed get no row; when only one ship did, the
                    // other's count is the default 0 from TryGetValue.
                    if (!hasA && !hasB) continue;

                    objects.Add(new GameOverEntry(
                        obstacle.Sprite.sprite,
                        obstacle.Sprite.color,
                        killsA,
                        killsB
                        ));
                }

                Singleton<UIGameOverController>.S.Add(objects);
            });
            Singleton<GameManager>.S.Spawner.ReclaimSpawned();
        }, StateChangeDelay, UseUnscaledTime);
    }
}
