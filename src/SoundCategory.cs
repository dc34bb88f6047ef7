public enum SoundCategory { // these are the channels (e.g. music, voice...)
    UI,
    Gameplay,
    Music,
    Voice,
    Ambiance,
    CoreUI,
};
