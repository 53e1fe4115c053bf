/*
 * Serializable init payload kept by FightGameData. RSAEncrypt reads pubKey as an RSA key in XML
 * form. The other fields are plain strings and a list of FightGameTask entries, which JsonUtility
 * fills by field name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GameInitD
{
    [Serializable]
    public class GameInitData
    {
        //publicKey
        [SerializeField]
        public string pubKey;
        //加密模式
        [SerializeField]
        public string encryptKey;
        //解密模式
        [SerializeField]
        public string decryptKey;
        [SerializeField]
        public List<FightGameTask> gameTaskList;
        //保留
        [SerializeField]
        public string reserve1;
        //保留
        [SerializeField]
        public string reserve2;
        //保留
        [SerializeField]
        public string reserve3;
        //保留
        [SerializeField]
        public string reserve4;
        //保留
        [SerializeField]
        public string reserve5;
    }
}
