namespace KIgRensavikBD.ServiceReference
{
    using System;
    using System.CodeDom.Compiler;
    using System.ServiceModel;

    [GeneratedCode("System.ServiceModel", "4.0.0.0"), ServiceContract(Namespace="http://kactus", ConfigurationName="ServiceReference.IKIgRensavikWCF", SessionMode=SessionMode.Required)]
    public interface IKIgRensavikWCF
    {
        [OperationContract(Action="http://kactus/IKIgRensavikWCF/ActualizarSalidas", ReplyAction="http://kactus/IKIgRensavikWCF/ActualizarSalidasResponse")]
        void ActualizarSalidas(string pStCodProg);
        [OperationContract(Action="http://kactus/IKIgRensavikWCF/AS_ApplyUpdates", ReplyAction="http://kactus/IKIgRensavikWCF/AS_ApplyUpdatesResponse"), ServiceKnownType(typeof(object[]))]
        object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData);
        [ServiceKnownType(typeof(object[])), OperationContract(Action="http://kactus/IKIgRensavikWCF/AS_DataRequest", ReplyAction="http://kactus/IKIgRensavikWCF/AS_DataRequestResponse")]
        object AS_DataRequest(string ProviderName, object[] Data);
        [ServiceKnownType(typeof(object[])), OperationContract(Action="http://kactus/IKIgRensavikWCF/AS_Execute", ReplyAction="http://kactus/IKIgRensavikWCF/AS_ExecuteResponse")]
        void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData);
        [OperationContract(Action="http://kactus/IKIgRensavikWCF/AS_GetParams", ReplyAction="http://kactus/IKIgRensavikWCF/AS_GetParamsResponse"), ServiceKnownType(typeof(object[]))]
        object AS_GetParams(string ProviderName, ref object OwnerData);
        [OperationContract(Action="http://kactus/IKIgRensavikWCF/AS_GetProviderNames", ReplyAction="http://kactus/IKIgRensavikWCF/AS_GetProviderNamesResponse")]
        object AS_GetProviderNames();
        [ServiceKnownType(typeof(object[])), OperationContract(Action="http://kactus/IKIgRensavikWCF/AS_GetRecords", ReplyAction="http://kactus/IKIgRensavikWCF/AS_GetRecordsResponse")]
        object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData);
        [ServiceKnownType(typeof(object[])), OperationContract(Action="http://kactus/IKIgRensavikWCF/AS_RowRequest", ReplyAction="http://kactus/IKIgRensavikWCF/AS_RowRequestResponse")]
        object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData);
        [ServiceKnownType(typeof(object[])), OperationContract(Action="http://kactus/IKIgRensavikWCF/AsignaEmpresa", ReplyAction="http://kactus/IKIgRensavikWCF/AsignaEmpresaResponse")]
        void AsignaEmpresa(object[] pDataIN);
        [ServiceKnownType(typeof(object[])), OperationContract(Action="http://kactus/IKIgRensavikWCF/BuscarPathProgramaArreglo", ReplyAction="http://kactus/IKIgRensavikWCF/BuscarPathProgramaArregloResponse")]
        void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT);
        [OperationContract(Action="http://kactus/IKIgRensavikWCF/BuscarFechaServidor", ReplyAction="http://kactus/IKIgRensavikWCF/BuscarFechaServidorResponse")]
        DateTime BuscarFechaServidor();
        [ServiceKnownType(typeof(object[])), OperationContract(Action="http://kactus/IKIgRensavikWCF/EjecutarSQL", ReplyAction="http://kactus/IKIgRensavikWCF/EjecutarSQLResponse")]
        int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError);
        [ServiceKnownType(typeof(object[])), OperationContract(Action="http://kactus/IKIgRensavikWCF/GenerarRMT", ReplyAction="http://kactus/IKIgRensavikWCF/GenerarRMTResponse")]
        int GenerarRMT(object[] pDataIN);
        [OperationContract(Action="http://kactus/IKIgRensavikWCF/Generic", ReplyAction="http://kactus/IKIgRensavikWCF/GenericResponse"), ServiceKnownType(typeof(object[]))]
        int Generic(object[] pDataIN, out object[] pDataOUT);
        [ServiceKnownType(typeof(object[])), OperationContract(Action="http://kactus/IKIgRensavikWCF/Procesar", ReplyAction="http://kactus/IKIgRensavikWCF/ProcesarResponse")]
        int Procesar(object[] pDataIn, out object[] pDataOut, out string pStError);
        [OperationContract(Action="http://kactus/IKIgRensavikWCF/Progreso", ReplyAction="http://kactus/IKIgRensavikWCF/ProgresoResponse"), ServiceKnownType(typeof(object[]))]
        int Progreso(object[] pDataIn, out object[] pDataOut, out string pStError);
        [ServiceKnownType(typeof(object[])), OperationContract(Action="http://kactus/IKIgRensavikWCF/ProgramLogin", ReplyAction="http://kactus/IKIgRensavikWCF/ProgramLoginResponse")]
        int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError);
    }
}
