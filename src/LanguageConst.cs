/*
 * Holds a language code constant; 1 denotes simplified Chinese.
 */
using UnityEngine;

public class LanguageConst{

    public const int SIMPLIFIEDCHINESE = 1;//简体中文
    
}
