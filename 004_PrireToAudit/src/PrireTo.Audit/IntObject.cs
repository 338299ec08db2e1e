namespace PrireTo.Audit {
#if CFBUILD
	public
#else
	internal
#endif
	class TIntObject {
		private int FValue;
		public TIntObject(int aValue) {
			FValue = aValue;
		}

		public int Value {
			get { return FValue; }
			set { FValue = value; }
		}
	}
}
