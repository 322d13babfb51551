-- Tables that UserInfo's permission queries read.
CREATE TABLE BasForm (
    GUID VARCHAR(36) NOT NULL PRIMARY KEY,
    FormName VARCHAR(100) NOT NULL,
    FormText VARCHAR(200),
    FormType VARCHAR(20) NOT NULL,
    DeleteFlag CHAR(1) NOT NULL DEFAULT '0'
);

CREATE TABLE BasRolePermission (
    RoleGUID VARCHAR(36) NOT NULL,
    PermissionItemGUID VARCHAR(36) NOT NULL,
    PermissionType VARCHAR(20) NOT NULL,
    PRIMARY KEY (RoleGUID, PermissionItemGUID, PermissionType)
);
