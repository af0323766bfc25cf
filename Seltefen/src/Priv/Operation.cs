/*
 * Holds one queued unit of work: a kind taken from a fixed set of operations, the main object it
 * acts on, and an optional second argument. The kind is fixed at construction, while both objects
 * can be replaced later through their setters.
 */
using System;

namespace Seltefen.Priv
{
    /*----------------------------------------------------------------------------------------
       * classe da utilizzare per accodare e comunicare alla classe priv le operazioni da fare 
       *-----------------------------------------------------------------------------------------
       */
    public class Operation
    {
        /// <summary>
        /// Exposed through OpType, which has no setter, so it cannot change after construction.
        /// </summary>
        private OpTypeEnum opT;
        private object objT;
        private Object param1;  //  is used when a second parameter (or vector) is requested

        public enum OpTypeEnum
        {
            UpdateParameter, ReadMapAndAxis, ReadMap, WriteMap, UpdateMessage, RestoreMapAndAxis, RestoreAxis, WriteAxis, EraseMap, GeneralOperation = WriteMap, WRITE = WriteMap, MAP_BYTE_WRITE = WriteMap // names the map editors test
        }
        /// <summary>
        /// This form leaves Param1 null, so readers of Param1 must expect null whenever no second
        /// value was given.
        /// </summary>
        public Operation(OpTypeEnum op, Object obj)
        {
            opT = op;
            objT = obj;
            param1 = null;
        }
        public Operation(OpTypeEnum op, Object obj, Object para1)
        {
            opT = op;
            objT = obj;
            param1 = para1;
        }
        public OpTypeEnum OpType
        {
            get { return opT; }
        }
        public object Obj
        {
            get { return objT; }
            set { objT = value; }
        }
        public object Param1
        {
            get { return param1; }
            set { param1 = value; }
        }
    }
}
