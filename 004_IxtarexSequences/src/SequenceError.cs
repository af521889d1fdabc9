/*
 * Records a problem found in a sequence: the message and the block it concerns, with
 * ConnectionError adding the connection involved; all values are set only through the
 * constructors.
 */
namespace Ixtarex.Sequences
{
    public class SequenceError
    {
        public string Error
        {
            get;
            private set;
        }
        public Block Block
        {
            get;
            private set;
        }

        public SequenceError(Block block, string error)
        {
            Block = block;
            Error = error;
        }

    }

    public class ConnectionError:SequenceError
    {
        public Connection Connection
        {
            get;
            private set;
        }

        public ConnectionError(Block block, Connection connection, string error)
            : base(block, error)
        {
            Connection = connection;
        }

    }
}
