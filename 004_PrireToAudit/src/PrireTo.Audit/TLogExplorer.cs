/*
 * Abstract base for operations that run against a shared TLogData. A subclass is built around the
 * log data, receives its inputs through properties and does its work in Execute. Dispose only
 * drops the reference and leaves the log data itself untouched. MetaClass lets callers create
 * explorers by type, and the base factory throws because the class is abstract.
 */
using System;

namespace PrireTo.Audit
{
    internal abstract class TLogExplorer: IDisposable
    {
        #region "class vars and protected method definitions"

        protected TLogData FLogData;

        #endregion "class vars and protected method definitions"

        #region "dispose methods"
        protected bool disposed=false;

       protected void Dispose(bool disposing)
       {
         if (!disposed)
         {
           if (disposing)
           {
             
           }
           FLogData = null;
         }
       }

       public void Dispose()
       {
         this.Dispose(true);
         GC.SuppressFinalize(this);
       }
        #endregion "dispose methods"
        public abstract void Execute();

        public TLogExplorer(TLogData aLogData)
        {
          this.disposed = false;
          FLogData = aLogData;
        }

        #region "MetaClass methods"
        public class MetaClass
        {
          internal static readonly MetaClass fInstance = new MetaClass();

          public MetaClass()
          {
          }

          public static MetaClass Instance
          {
            get
            {
              return fInstance;
            }
          }

          public virtual Type ActualType
          {
            get
            {
              return typeof(TLogExplorer);
            }
          }

          /// <summary>
          /// Subclasses override this to construct themselves around the given log data.
          /// </summary>
          public virtual Object @new(TLogData aLogData)
          {
            throw new Exception("abstract method");
          }
        }

        public virtual MetaClass GetMetaClass()
        {
         return TLogExplorer.MetaClass.fInstance;
        }
        #endregion "MetaClass methods"
    }
}
