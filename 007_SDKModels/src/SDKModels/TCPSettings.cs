/*
 * Holds TCP tuning values as integers, copied from a dynamic object whose member names carry a
 * TCP_ prefix. The constructor reads the members one by one inside a try block that swallows every
 * exception. A missing or non-convertible member ends the copy at that point.
 */
using Newtonsoft.Json;



namespace talnenia.SDKModels
{
    public class TCPSettings
    {
        public int MTU_Value { get; set; }
        public int ADD_ON_CONGESTION_PRV { get; set; }
        public int CHIMMEY_OFFLOAD_STATE { get; set; }
        public int Non_Sack_RTT_Resiliency { get; set; }
        public int RCV_SEGMENT_COAL_STATE { get; set; }
        public int NET_DMA_STATE { get; set; }
        public int InitialRTO { get; set; }
        public int RCV_WIN_AUTO_TUN { get; set; }
        public int RCV_SIDE_SCALING_STATE { get; set; }
        public int MaxSYNRetransmissions { get; set; }
        public int NaglesAlgorithmState { get; set; }
        public int ECN_CAPABILITY { get; set; }
        public int DIRECT_DCA { get; set; }
        public int RFC_1323_TIMESTAMPS { get; set; }
        public TCPSettings(dynamic data) {
            // A null data argument fails on the first read, so every property stays zero.
            try
            {
                // Order matters: if TCP_InitialRTO fails, MTU_Value through NET_DMA_STATE are
                // already set, while InitialRTO and the seven after it stay zero.
                MTU_Value = data.TCP_MTU_Value;
                ADD_ON_CONGESTION_PRV = data.TCP_ADD_ON_CONGESTION_PRV;
                CHIMMEY_OFFLOAD_STATE = data.TCP_CHIMMEY_OFFLOAD_STATE;
                Non_Sack_RTT_Resiliency = data.TCP_Non_Sack_RTT_Resiliency;
                RCV_SEGMENT_COAL_STATE = data.TCP_RCV_SEGMENT_COAL_STATE;
                NET_DMA_STATE = data.TCP_NET_DMA_STATE;
                InitialRTO = data.TCP_InitialRTO;
                RCV_WIN_AUTO_TUN = data.TCP_RCV_WIN_AUTO_TUN;
                RCV_SIDE_SCALING_STATE = data.TCP_RCV_SIDE_SCALING_STATE;
                MaxSYNRetransmissions = data.TCP_MaxSYNRetransmissions;
                NaglesAlgorithmState = data.TCP_NaglesAlgorithmState;
                ECN_CAPABILITY = data.TCP_ECN_CAPABILITY;
                DIRECT_DCA = data.TCP_DIRECT_DCA;
                RFC_1323_TIMESTAMPS = data.TCP_RFC_1323_TIMESTAMPS;
            }
            catch
            {
            }
        }
}
}
