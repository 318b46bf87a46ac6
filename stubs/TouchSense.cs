// Stand-in for the TouchSense haptics plug-in, which drives an Android phone's vibration motor.
// There is no motor here: it keeps the effect that plays, for the host to read.
public class TouchSense {
	public static TouchSense instance = new TouchSense();
	// host: the last effect played, or null once stopped
	public int? playing;

	public void playBuiltinEffect(int effect){
		playing = effect;
	}

	public void stopPlayingBuiltinEffect(){
		playing = null;
	}
}
