/*
 * Three members numbered 0 to 2, with DEFAULT as the zero value.
 */
using UnityEngine;

public enum Lang {
    DEFAULT,
    FR,
    EN
}
