// Does Android's part; Create returns when the game's window closes.
var activity = new Flappy.Android.MainActivity();
activity.Create(null);
activity.Resume();
activity.Destroy();
