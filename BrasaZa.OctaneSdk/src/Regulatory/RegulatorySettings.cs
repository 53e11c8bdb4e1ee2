using Prism.Mvvm;

namespace BrasaZa.OctaneSdk.Regulatory
{
    /// <summary>
    /// What a regulatory test transmits: antenna and polarity, power, channel, emit mode and FPGA mode.
    /// </summary>
    public class RegulatorySettings : BindableBase
    {
        private int? _fpgaMode;
        private int _antenna;
        private double _txPower;
        private TxChannel _txChannel;
        private Polarity _polarity;
        private EmitMode _emitMode;

        public int? FpgaMode
        {
            get { return _fpgaMode; }
            set { SetProperty(ref _fpgaMode, value); }
        }

        public int Antenna
        {
            get { return _antenna; }
            set { SetProperty(ref _antenna, value); }
        }

        /// <summary>
        /// Transmit power in dBm, one of the reader's transmit powers.
        /// </summary>
        public double TxPower
        {
            get { return _txPower; }
            set { SetProperty(ref _txPower, value); }
        }

        public TxChannel TxChannel
        {
            get { return _txChannel; }
            set { SetProperty(ref _txChannel, value); }
        }

        public Polarity Polarity
        {
            get { return _polarity; }
            set { SetProperty(ref _polarity, value); }
        }

        public EmitMode EmitMode
        {
            get { return _emitMode; }
            set { SetProperty(ref _emitMode, value); }
        }
    }
}
