// Stand-in for the outside engine Tanagra: TaggingEngine, which tags the files of plans with tag rules (keeps its plans only).
using Tanagra.DataClad;

namespace Tanagra.DataClad.Utility
{
    public class TaggingEngine
    {
        private static readonly TaggingEngine instance = new TaggingEngine();

        public static TaggingEngine Instance
        {
            get { return instance; }
        }

        public IMessageSinkController[] MessageSinkControllers { get; set; }

        private bool started;

        public void Start()
        {
            started = true;
        }
    }
}
