// Stand-in for Mono.Android: the Device (the phone's screen and keys) reads the views' state.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Device")]
