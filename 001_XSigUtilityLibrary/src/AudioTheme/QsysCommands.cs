using Newtonsoft.Json;

namespace AudioTheme
{
    /// <summary>
    /// Keeps the link alive; it carries no parameters.
    /// </summary>
    public class NoOp : IRPCCommand
    {
        [JsonIgnore]
        public string Method
        {
            get { return "NoOp"; }
        }
    }

    /// <summary>
    /// Starts the files once on the named loop player.
    /// </summary>
    public class LoopPlaySingle : IRPCCommand
    {
        [JsonIgnore]
        public string Method
        {
            get { return "LoopPlayer.Start"; }
        }

        public QsysFile[] Files { get; set; }
        public string Name { get; set; }

        public bool Loop
        {
            get { return false; }
        }
    }

    /// <summary>
    /// Starts the files looping on the named loop player.
    /// </summary>
    public class LoopPlayLoop : IRPCCommand
    {
        [JsonIgnore]
        public string Method
        {
            get { return "LoopPlayer.Start"; }
        }

        public QsysFile[] Files { get; set; }
        public string Name { get; set; }

        public bool Loop
        {
            get { return true; }
        }
    }

    /// <summary>
    /// Stops the given outputs of the named loop player.
    /// </summary>
    public class LoopPlayStop : IRPCCommand
    {
        [JsonIgnore]
        public string Method
        {
            get { return "LoopPlayer.Stop"; }
        }

        public string Name { get; set; }
        public int[] Outputs { get; set; }
    }

    /// <summary>
    /// One file for a loop player: its Q-SYS path, channel mode and output.
    /// </summary>
    public class QsysFile
    {
        public string Name { get; set; }
        public string Mode { get; set; }
        public int Output { get; set; }
    }
}
