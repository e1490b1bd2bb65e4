/*
 * A hub method-call message that carries one piece of a chunked payload: Chunk is the piece,
 * ChunkNum its position, ChunksCount the total. The constructor sets only the total.
 */
namespace TordeTra.Shared.Plugins.HubClients
{
    public class CallMethodChunkHubMsg : CallMethodHubMsg
    {
        public int ChunksCount { get; set; }
        public int ChunkNum { get; set; }
        public string Chunk { get; set; } = string.Empty;

        public CallMethodChunkHubMsg(Guid sessionID, HubExceptionMsg exception, int methodEnum, 
            int chunksCount, string fEConnectionID)
            : base(sessionID, null, exception, methodEnum, fEConnectionID, false)
        {
            ChunksCount = chunksCount;
        }
    }
}
